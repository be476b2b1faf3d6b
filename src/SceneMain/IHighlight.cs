namespace SceneMain
{
    /// <summary>
    /// An object that HighlightController outlines (selected effect, by colour code) or overlays
    /// (area effect).
    /// </summary>
    public interface IHighlight
    {
        void TurnAreaEffectOn();
        void TurnAreaEffectOn(int i);
        void TurnAreaEffectOff();
        void TurnSelectedEffectOn(int i);
        void TurnSelectedEffectOff();
    }
}
