// Stand-in for the A* pathfinding library's AIDestinationSetter: the target AIPath heads for.
using UnityEngine;

namespace Pathfinding
{
    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;
    }
}
