/*
 * Central sound hub: other code calls its Play methods, and each one pairs a fixed AudioSource
 * with a fixed or randomly chosen clip. Mute and UnMute drive the mixer's SfxVolume and
 * MusicVolume parameters. Unmuting reads the levels from GameDataManager.Settings, so muting never
 * changes the stored settings. Sources and clips are assigned in the Inspector, and every method
 * assumes they are set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using Utils;


public class AudioSFX_Controller : MonoBehaviour
{
    [Header("Mixer")]
    public AudioMixer Mixer;
    /*┌────────────────────────────────────────────────────────────────────────────────┐
      │ CLIPS                                                                          │
      └────────────────────────────────────────────────────────────────────────────────┘*/
    
    [Header("Source")]
    public AudioSource SFX_Audio;
    public AudioSource ArrowSource;
    public AudioSource CardEffect;
    public AudioSource TileEffect;
    public AudioSource MeleeEffect;
    public AudioSource WaveWarningEffect;
    public AudioSource WaveStartEffect;

    public AudioSource WeatherEffect;

    public AudioSource BackgroundMusic;
    
    /*┌────────────────────────────────────────────────────────────────────────────────┐
      │ MATERIAL                                                                       │
      └────────────────────────────────────────────────────────────────────────────────┘*/
    
    
    [Header("Material")]
    public AudioClip NewHand;
    public AudioClip CastlePlace;
    public AudioClip RoadPlace;
    
    public AudioClip CardSelect;
    
    public AudioClip WaveWarning;
    public AudioClip WaveStart;

    [Header("ArrayMaterial")] 
    public AudioClip[] ShotArrow;
    public AudioClip[] ArrowDown;
    public AudioClip[] CardExhaust = new AudioClip[4];
    public AudioClip[] OrxMelee = new AudioClip[4];
    public AudioClip[] WarriorMelee = new AudioClip[4];
    
    // ------------------------------------------------
    
    
    public IEnumerator UnMute(float delay)
    {
        // Because this is an iterator, it does nothing unless started with StartCoroutine; the
        // volumes come back only after the delay, for example 1.5 s after the call.
        yield return new WaitForSeconds(delay);
        Mixer.SetFloat("SfxVolume", GameDataManager.Settings.SfxAudioVolume);
        Mixer.SetFloat("MusicVolume", GameDataManager.Settings.MusicVolume);
    }
    
    public void UnMute()
    {
        Mixer.SetFloat("SfxVolume", GameDataManager.Settings.SfxAudioVolume);
        Mixer.SetFloat("MusicVolume", GameDataManager.Settings.MusicVolume);
    }

    public void Mute()
    {
        // -80 is used as silence for both groups, since mixer volume parameters are in decibels;
        // UnMute reads the real levels back from settings.
        Mixer.SetFloat("SfxVolume", -80);
        Mixer.SetFloat("MusicVolume", -80);
    }

    /// <summary>
    /// PlayOneShot lets several clips overlap on one source, so rapid shots or card sounds do not
    /// cut each other off.
    /// </summary>
    public void PlayClip(AudioSource source, AudioClip clip)
    {
        source.PlayOneShot(clip);
    }
    
    public void PlayWeatherSound(AudioClip weatherAudioClip)
    {
        // Unlike PlayClip, this swaps the source's clip and restarts it, which stops whatever
        // weather sound was playing.
        WeatherEffect.clip = weatherAudioClip;
        WeatherEffect.Play();
    }
    
    //HACK For lazy use PlayerClip and handle object from unity, not constant reference in code
    public void PlayWaveWarning() => PlayClip(WaveWarningEffect, WaveWarning);
    public void PlayWaveStart() => PlayClip(WaveStartEffect,WaveStart);
    /// <summary>
    /// Random here is UnityEngine.Random, whose int Range excludes the upper bound, so a 3-clip
    /// array yields index 0, 1 or 2; an empty array throws.
    /// </summary>
    public void PlayShot() => PlayClip(ArrowSource, ShotArrow[Random.Range(0, ShotArrow.Length)]);
    public void PlayArrowDown() => PlayClip(ArrowSource, ArrowDown[Random.Range(0, ArrowDown.Length)]);
    public void PlayCardExhaust() => PlayClip(CardEffect, CardExhaust[Random.Range(0, CardExhaust.Length)]);
    /// <summary>
    /// Melee clips play through CardEffect together with the card sounds, so they share that
    /// source's settings.
    /// </summary>
    public void PlayOrxMelee() => PlayClip(CardEffect, OrxMelee[Random.Range(0, OrxMelee.Length)]);
    public void PlayWarriorMelee() => PlayClip(CardEffect, WarriorMelee[Random.Range(0, WarriorMelee.Length)]);
    public void PlayNewHand() => PlayClip(CardEffect, NewHand);
    public void PlayCastlePlace() => PlayClip(TileEffect, CastlePlace);
    public void PlayRoadPlace() => PlayClip(TileEffect, RoadPlace);
    public void PlaySelectCard() => PlayClip(CardEffect, CardSelect);
}
