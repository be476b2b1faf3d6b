/*
 * Static fade controller: the first instance to wake stores its Image, and Fade then runs a
 * half-second alpha ramp toward black or toward clear through StaticCoroutine. ScreenFaded records
 * the current end state, and _processing blocks overlapping ramps, so a Fade call made mid-ramp is
 * dropped rather than queued.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Any method static, this class can run only one time
/// </summary>
[RequireComponent(typeof(Image))]
public class FadeScreen : MonoBehaviour
{
    /// <summary>
    /// Just full black Image
    /// </summary>
    public static Image Screen;

    public static Color _color = Color.black;
    
    /// <summary>
    /// True while a fade effect is running
    /// </summary>
    private static bool _processing = false;

    /// <summary>
    /// True when screen fade to black
    /// </summary>
    public static bool ScreenFaded = true; 
    
    public void Awake()
    {
        // Later instances leave the stored Image alone, so only the first one is ever faded.
        if (Screen == null)
        {
            Screen = GetComponent<Image>();
        }
    }

    /// <summary>
    /// Control
    /// </summary>
    /// <param name="active"></param>
    public static void Fade(bool active)
    {
        if (!_processing)
        {
            if (active)
            {
                // A request that matches the current state is ignored; ScreenFaded starts true, so
                // the first call that has any effect is Fade(false).
                if (!ScreenFaded)
                {
                    StaticCoroutine.Start(FadeEffect());
                }
            }
            else
            {
                if (ScreenFaded)
                {
                    StaticCoroutine.Start(ClearEffect());
                }
            }
        }
    }

    private static IEnumerator FadeEffect()
    {
        _processing = true;
        ScreenFaded = true;
        float timer = 0.5f;
        Screen.enabled = true;
        while (timer > 0)
        {
            // The timer falls from 0.5 to 0, so SmoothStep(1, 0, t) moves alpha from 0.5 up to 1;
            // the assignment after the loop pins it at exactly 1.
            _color.a = Mathf.SmoothStep(1.0f, 0.0f, timer);
            Screen.color = _color;
            timer -= Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }

        _color.a = 1.0f;
        Screen.color = _color;
        ScreenFaded = true;
        _processing = false;
    }
    
    private static IEnumerator ClearEffect()
    {
        _processing = true;
        float timer = 0.5f;
        while (timer > 0)
        {
            // Mirrors the fade: alpha goes from 0.5 toward 0, and ScreenFaded flips only after the
            // ramp ends.
            _color.a = Mathf.SmoothStep(0.0f, 1.0f, timer);
            Screen.color = _color;
            timer -= Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        _color.a = 0f;
        Screen.color = _color;
        ScreenFaded = false;
        _processing = false;
    }
}
