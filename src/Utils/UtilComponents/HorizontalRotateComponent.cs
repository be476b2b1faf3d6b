/*
 * Moves an object right along its local x at Speed units per second and jumps it back to its start
 * once its world x passes 32.06 beyond the starting x, producing a repeating loop.
 */
using UnityEngine;

namespace Utils.UtilComponents
{
    public class HorizontalRotateComponent : MonoBehaviour
    {
        private Vector3 _startPosition;
        public float Speed = 0.5f;
        public SpriteRenderer Sprite;

        // Start is called before the first frame update
        public void Start()
        {
            _startPosition = transform.position;
        }

        public void FixedUpdate()
        { 
               transform.Translate(new Vector3(1, 0, 0) * Speed * Time.fixedDeltaTime);

            // With Speed 0.5, one loop takes 32.06 / 0.5 ≈ 64 s.
            if (transform.position.x > (32.06 + _startPosition.x))
            {
                transform.position = _startPosition;
            }
        }
    }
}
