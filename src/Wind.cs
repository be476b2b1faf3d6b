/*
 * Plays a random wind clip on the weather audio channel, then waits for the longer of the clip's
 * length and a random interval from Settings.
 */
using UnityEngine;
using SceneMain;
using static Utils.GameDataManager;

public class Wind : MonoBehaviour
{
    public AudioClip[] WindAudioClips;
    private float _timer;

    public void Update()
    {
        if(_timer < 0)
        {
            AudioSFX_Controller audio = MainController.Instance.AudioSFX_Controller;
            AudioClip clip = WindAudioClips[Random.Range(0, WindAudioClips.Length)];
            var timeRandom = Random.Range(Settings.WindRandomTimeMinSec, Settings.WindRandomTimeMaxSeс);

            audio.PlayClip(audio.WeatherEffect, clip);

            // For example, a 6 s clip with a 4 s roll waits 6 s, so the next clip never starts
            // before this one's length has passed.
            _timer = clip.length > timeRandom ? clip.length : timeRandom;
            return;
        }
        _timer -= Time.deltaTime;
    }
}
