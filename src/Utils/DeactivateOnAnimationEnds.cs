/*
 * Deactivates the GameObject set in the field whenever OnAnimationEnds is called.
 */
using UnityEngine;

namespace Utils
{
    public class DeactivateOnAnimationEnds : MonoBehaviour
    {
        public GameObject GameObject;

        public void OnAnimationEnds()
        {
            GameObject.SetActive(false);
        }
    }
}
