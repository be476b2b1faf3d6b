/*
 * Highlights the chosen faction button by shifting its parent, and starts the campaign through
 * ButtonEvents.
 */
using UnityEngine;
using UnityEngine.UI;

public class FractionMenu : MonoBehaviour
{
    public Button[] FractionButtons;
    public ButtonEvents ButtonEvents;
    
    public void OnClickFractionBtn(GameObject btn)
    {
        foreach (var frBtn in FractionButtons)
        {
            // The selected button's parent moves to local x 192 and all others to 128; y and z are
            // kept.
            frBtn.transform.parent.localPosition = btn == frBtn.gameObject
                ? new Vector3(192, frBtn.transform.parent.localPosition.y, frBtn.transform.parent.localPosition.z)
                : new Vector3(128, frBtn.transform.parent.localPosition.y, frBtn.transform.parent.localPosition.z);
        }
    }
    
    public void OnClickBeginCamping()
    {
        ButtonEvents.NewGame_Click();
    }
}
