/*
 * Adds no members: warrior visuals use BaseUnitPrefab2D unchanged.
 */
namespace SceneMain.Prefabs.Units
{
    public class WarriorPrefab2D : BaseUnitPrefab2D
    {
    }
}
