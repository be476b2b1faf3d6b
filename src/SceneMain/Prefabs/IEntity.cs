using UnityEngine;

namespace SceneMain.Prefabs
{
    /// <summary>
    /// A placed thing of the battle field: a tile, a camp, a unit or a unit's sprite twin.
    /// </summary>
    public interface IEntity
    {
        Transform transform { get; }
    }
}
