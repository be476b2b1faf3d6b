namespace SceneMain.Prefabs
{
    /// <summary>
    /// Marks an entity that lives in the 3D world (where pathfinding and combat run).
    /// </summary>
    public interface IEntity3D
    {
    }
}
