/*
 * Handles pointer clicks from Unity's event system and, only for the left button, sends the
 * FunctionName message to the assigned GameObject. Right and middle clicks do nothing. Clicks
 * arrive only when the scene has an EventSystem and the object can be hit by a raycaster.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Utils
{
    public class OnMouseDownClick : MonoBehaviour, IPointerClickHandler
    {
        public GameObject GameObject;
        public string FunctionName;
        
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                GameObject.SendMessage(FunctionName);
            }
        }
    }
}
