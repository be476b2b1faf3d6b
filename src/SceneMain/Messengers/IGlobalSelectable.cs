namespace SceneMain.Messengers
{
    /// <summary>
    /// An object of the battle screen that takes part in the single global selection.
    /// </summary>
    public interface IGlobalSelectable
    {
        void Select();
        void Deselect();
    }
}
