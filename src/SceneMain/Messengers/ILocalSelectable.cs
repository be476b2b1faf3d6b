namespace SceneMain.Messengers
{
    /// <summary>
    /// An object selected among its own kind (tiles, camps) by a LocalSelectObserver, keyed by
    /// Guid.
    /// </summary>
    public interface ILocalSelectable<TKey>
    {
        TKey Guid { get; }
        void SelectLocal();
        void DeselectLocal();
    }
}
