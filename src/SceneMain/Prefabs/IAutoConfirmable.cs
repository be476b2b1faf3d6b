using GameData;

namespace SceneMain.Prefabs
{
    /// <summary>
    /// A target that a dragged hand card is dropped on (tile, camp, building, castle part, orc).
    /// </summary>
    public interface IAutoConfirmable
    {
        /// <summary>
        /// True when the card was played at once; false leaves it waiting for an explicit confirm.
        /// </summary>
        bool TryAutoConfirm(CardModel card);

        int GetInstanceID();
    }
}
