/*
 * Holds the background image and description text that the tooltip scripts fill and position.
 */
using UnityEngine;
using UnityEngine.UI;


public class TooltipsWindow : MonoBehaviour
{
    public Image backGround;
    public Text discription;
}
