/*
 * When OnObjectDied is called, sends the message named in FunctionName to the assigned GameObject,
 * so the method with that name runs on each of its components that has one.
 */
using UnityEngine;

namespace Utils
{
    public class OnAnimationEnds : MonoBehaviour
    {
        public GameObject GameObject;
        public string FunctionName;

        public void OnObjectDied()
        {
            GameObject.SendMessage(FunctionName);
        }
    }
}
