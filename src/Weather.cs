/*
 * Drives one weather effect. The particle emission rate follows the intensity, the simulation
 * speed follows game speed, and the shape scale sets the covered area. Each intensity also has its
 * own ambient clip. ChangeIntensity stores the intensity that PlayWeatherAudio later reads to
 * choose the clip, so calling them in that order plays the matching sound.
 */
using Core.Enums;
using Utils;
using SceneMain;
using UnityEngine;

public class Weather : MonoBehaviour
{
    public WeatherIntensity _intensity;
    public WeatherType WeatherType;
    public ParticleSystem ParticleSystem;
    public float MaxParticle;
    public bool Rotatable;
    public AudioClip VeryWeakIntensityClip;
    public AudioClip WeakIntensityClip;
    public AudioClip NormalIntensityClip;
    public AudioClip StrongIntensityClip;

    public void UpdateSpeedSimulation()
    {
        // Particle modules are struct handles; setting a property on the local copy still writes
        // through to the particle system.
        ParticleSystem.MainModule mainModule = ParticleSystem.main;
        mainModule.simulationSpeed = SceneMain.MainController.Instance.GameSpeed;
    }

    public void ChangeActiveZoneSize(Vector3 scale)
    {
        ParticleSystem.ShapeModule shapeModule = ParticleSystem.shape;
        shapeModule.scale = scale;
    }

    public void PlayWeatherAudio()
    {
        AudioSFX_Controller AudioController = SceneMain.MainController.Instance.AudioSFX_Controller;
        // A missing clip only logs a warning, and no sound plays.
        if (GetClipOnIntensity() == null)
        {
            Debug.LogWarning($"Clip for {_intensity} intensity not assigned");
            return;
        }

            AudioController.PlayWeatherSound(GetClipOnIntensity());
    }

    private AudioClip GetClipOnIntensity()
    {
        switch (_intensity)
        {
            case (WeatherIntensity.VeryWeak):
                return VeryWeakIntensityClip;
            case (WeatherIntensity.Weak):
                return WeakIntensityClip;
            case (WeatherIntensity.Normal):
                return NormalIntensityClip;
            case(WeatherIntensity.Strong):
                return StrongIntensityClip;
            default:
                // Any intensity outside the four handled values throws.
                throw new System.Exception($"Incorrect intensity type {_intensity}");
        }

    }
    public void ChangeIntensity(WeatherIntensity intensity)
    {
        var emission = ParticleSystem.emission;

        // Emission is a fraction of MaxParticle: Strong gets all of it, Normal a third, Weak a
        // sixth and VeryWeak an eighth. For example, a MaxParticle of 240 gives 240, 80, 40 and
        // 30. Any other value keeps the current rate, but the intensity is still stored.
        switch (intensity)
        {
            case WeatherIntensity.Weak:
                emission.rateOverTime = MaxParticle / 6;
                break;
            case WeatherIntensity.VeryWeak:
                emission.rateOverTime = MaxParticle / 8;
                break;
            case WeatherIntensity.Normal:
                emission.rateOverTime = MaxParticle / 3;
                break;
            case WeatherIntensity.Strong:
                emission.rateOverTime = MaxParticle;
                break;
        }

        _intensity = intensity;
    }
}
