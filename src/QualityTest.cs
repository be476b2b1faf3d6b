/*
 * While keypad 0 to 4 is held, the matching quality level is set every frame with expensive
 * changes applied; Start does nothing.
 */
using UnityEngine;

public class QualityTest : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        if (Input.GetKey(KeyCode.Keypad0)) QualitySettings.SetQualityLevel(0,true);
        if (Input.GetKey(KeyCode.Keypad1)) QualitySettings.SetQualityLevel(1,true);
        if (Input.GetKey(KeyCode.Keypad2)) QualitySettings.SetQualityLevel(2,true);
        if (Input.GetKey(KeyCode.Keypad3)) QualitySettings.SetQualityLevel(3,true);
        if (Input.GetKey(KeyCode.Keypad4)) QualitySettings.SetQualityLevel(4,true);
    }
}
