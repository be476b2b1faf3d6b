/*
 * During strong rain, plays thunder at random intervals. Each strike plays a random clip on the
 * weather audio channel and starts a bloom coroutine driven by the two curves. The countdown is
 * scaled by game speed, so it does not advance while speed is zero.
 */
using UnityEngine;
using static Utils.GameDataManager;

/// <summary>
/// Задает интенсивность молнии
/// </summary>
public class Thunder : MonoBehaviour
{
    private float _currentTime;

    public AnimationCurve BloomIntensive;
    public AnimationCurve BloomThreshold;
    public AudioClip[] ThunderAudioClips;

    public bool Enable;

    // Update is called once per frame
    public void Update()
    {
        Enable = SceneMain.MainController.Instance.WeatherController.CurrentWeather == Core.Enums.WeatherType.Rain &&
            SceneMain.MainController.Instance.WeatherController.CurrentIntensity == Core.Enums.WeatherIntensity.Strong;
        if (!Enable)
        {
            return;
        }

        // _currentTime starts at 0, so the first strike comes one frame after the countdown drops
        // below zero. Each strike then rolls a new wait between the Settings minimum and maximum.
        if (_currentTime < 0)
        {
            DrawThunder();
            _currentTime = Random.Range(Settings.ThunderRandomTimerMinSec, Settings.ThunderRandomTimerMaxSec);
            return;
        }
        _currentTime -= Time.deltaTime * SceneMain.MainController.Instance.GameSpeed;
    }

    public void DrawThunder()
    {
        AudioSFX_Controller audio = SceneMain.MainController.Instance.AudioSFX_Controller;
        audio.PlayClip(audio.WeatherEffect, ThunderAudioClips[Random.Range(0, ThunderAudioClips.Length)]);

        StartCoroutine(PostProcessingEffect.Thunder(BloomIntensive, BloomThreshold));
    }
}
