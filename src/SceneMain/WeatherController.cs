/*
 * Switches weather effects. Each Weather entry holds the particle system and audio for one type,
 * and the current type decides which entries the intensity, rotation and speed methods touch. Init
 * sizes every entry's zone to the map, and ChangeWeather picks the active type that later calls
 * act on. TimeController calls UpdateWeatherSpeed on each game speed change.
 */
using System;
using System.Collections.Generic;
using Core.Enums;
using UnityEngine;

namespace SceneMain
{
    public class WeatherController : MonoBehaviour
    {
        public List<Weather> Weathers = new List<Weather>();
        public Thunder Thunder;
        public WeatherType CurrentWeather { get; private set; }
        public WeatherIntensity CurrentIntensity { get; private set; }


        /// <summary>
        /// The R key switches to rain with a thunder strike, T to snow and Y to clear weather.
        /// </summary>
        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                ChangeWeather(WeatherType.Rain);
                Thunder.DrawThunder();
            }
            if (Input.GetKeyDown(KeyCode.T))
            {
                ChangeWeather(WeatherType.Snow);
            }
            if (Input.GetKeyDown(KeyCode.Y))
            {
                ChangeWeather(WeatherType.Clear);
            }
        }

        public void Init()
        {
            // Twice each half-length, so the zone spans the map's -Length..Length range on both
            // axes.
            var dimensions = new Vector3(MainController.Instance.CurrentMap.XLength * 2, MainController.Instance.CurrentMap.YLength * 2, 1);
            foreach (var weather in Weathers)
            {
                weather.ChangeActiveZoneSize(dimensions);
            }
        }
        public void ChangeWeather(WeatherType weatherType)
        {
            // The shared weather sound is stopped before the chosen type starts its own.
            MainController.Instance.AudioSFX_Controller.WeatherEffect.Stop();
            foreach (var weather in Weathers)
            {
                // Only the particles and the audio of the chosen type play.
                if (weather.WeatherType == weatherType)
                {
                    weather.PlayWeatherAudio();
                    weather.ParticleSystem.Play();
                }
                else
                {
                    weather.ParticleSystem.Stop();
                }
            }

            // Set after the loop, so from now on the intensity, rotation and speed methods act on
            // this type.
            CurrentWeather = weatherType;
        }

        public void RandomWeatherIntensity()
        {
            var values = Enum.GetValues(typeof(WeatherIntensity));
            // A uniform pick among all enum values, using a new System.Random on each call.
            WeatherIntensity currentIntensity = (WeatherIntensity)values.GetValue(new System.Random().Next(values.Length));
            CurrentIntensity = currentIntensity;
            ChangeWeatherIntensity(currentIntensity);
        }

        public void RandomWeatherRotate(float min, float max)
        {
            foreach (var weather in Weathers)
            {
                // Only rotatable entries of the current type turn, about the Z axis, by a random
                // angle between min and max.
                if (weather.WeatherType == CurrentWeather && weather.Rotatable)
                {
                    weather.ParticleSystem.transform.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(min, max));
                    
                }
            }
        }
        public void ChangeWeatherIntensity(WeatherIntensity intensity)
        {
            foreach (var weather in Weathers)
            {
                if (weather.WeatherType == CurrentWeather)
                {
                    // The audio is replayed along with the intensity change.
                    weather.PlayWeatherAudio();
                    weather.ChangeIntensity(intensity);
                }
            }
        }

        public void UpdateWeatherSpeed()
        {
            foreach (var weather in Weathers)
            {
                if (weather.WeatherType == CurrentWeather)
                {
                    weather.UpdateSpeedSimulation();
                }
            }
        }
    }
}
