// Stand-in for the A* pathfinding library's AstarPath: the scene's pathfinding object, which holds the graphs.
using Pathfinding;
using UnityEngine;

/// <summary>
/// The scene builder puts the graphs into data.graphs; Awake makes this object the active one.
/// </summary>
public class AstarPath : MonoBehaviour
{
    public static AstarPath active;
    public AstarData data = new AstarData();

    private void Awake()
    {
        active = this;
    }
}
