using Core;

namespace SceneMain.Prefabs
{
    /// <summary>
    /// The map view of a building, which its 3D obstacle is built for and reports to.
    /// </summary>
    public interface IBuilding2DPrefab : IMortal
    {
        Tile Tile { get; }
        IBuilding Building { get; }
    }
}
