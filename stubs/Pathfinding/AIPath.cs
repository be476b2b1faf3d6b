// Stand-in for the A* pathfinding library's AIPath: every frame it walks its object along the last path at maxSpeed;
// while canSearch it asks the Seeker for a new path to AIDestinationSetter.target every repathRate seconds.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
        public float maxSpeed = 1f;
        public float radius = 0.5f;
        public bool canSearch = true;
        public float repathRate = 0.5f;

        List<Vector3> _points = new List<Vector3>();
        int _next;
        float _lastSearch = float.NegativeInfinity;

        internal void SetPath(Path path)
        {
            _points = path.vectorPath;
            _next = 1;
        }

        private void Update()
        {
            var target = GetComponent<AIDestinationSetter>()?.target;
            if (canSearch && target != null && Time.time - _lastSearch >= repathRate)
            {
                _lastSearch = Time.time;
                (GetComponent<Seeker>() ?? gameObject.AddComponent<Seeker>()).StartPath(transform.position, target.position);
            }
            var step = maxSpeed * Time.deltaTime;
            while (step > 0 && _next < _points.Count)
            {
                var position = transform.position;
                var point = new Vector3(_points[_next].x, position.y, _points[_next].z);
                var distance = Vector3.Distance(position, point);
                transform.position = Vector3.MoveTowards(position, point, step);
                step -= distance;
                if (step >= 0)
                    _next++;
            }
        }
    }
}
