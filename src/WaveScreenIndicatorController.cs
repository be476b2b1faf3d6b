/*
 * Keeps one indicator per wave Code, each aimed at a new empty GameObject placed at the wave's
 * location. When that wave spawns, its indicator is switched to the Spawn state.
 */
using SceneMain;
using System;
using System.Collections.Generic;
using UnityEngine;

public class WaveScreenIndicatorController : MonoBehaviour
{
    public GameObject IndicatorsContainer;
    public WaveScreenIndicator Prefab;
    public Dictionary<Guid, WaveScreenIndicator> Indicators = new Dictionary<Guid, WaveScreenIndicator>();

    public void CreateIndicator(GameData.Wave wave)
    {
        // A repeat call for the same Code is ignored and the first indicator stays in place.
        if (!Indicators.ContainsKey(wave.Code))
        {
            GameObject target = new GameObject("Target_wave_" + wave.Location);
            target.transform.position = Utils.Map2DHelper.ConvertToMapPoint(wave.Location);

            WaveScreenIndicator indicator = Instantiate(Prefab, IndicatorsContainer.transform);
            indicator.Target = target.transform;
            indicator.Init(wave);
            Indicators.Add(wave.Code, indicator);
        }
    }
    public void OnSpawnWave(GameData.Wave wave)
    {
        if (Indicators.ContainsKey(wave.Code))
        {
            Indicators[wave.Code].SetState(Core.Enums.WaveIndicatorState.Spawn);
        }
        else
        {
            // A spawn for a wave with no indicator in the dictionary throws an exception that
            // includes the wave's spawn time and location.
            throw new Exception(String.Format("Wave indicator not assignt to wave| Spawn time:{0} | Location:{1}", wave.SpawnTimeFromStartSec, wave.Location));
        }
    }

}
