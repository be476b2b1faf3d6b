using System.Collections;
using Core.Enums;
using SceneMain;
using UnityEngine;
using Utils;

/// <summary>
/// Screen effects of the battle: the day/night grading and the thunder flash. Day and night
/// changes also set TimeController.WorldTimeState, which the buildings' night lights follow.
/// </summary>
public class PostProcessingEffect : MonoBehaviour
{
    /// <summary>
    /// Length of a thunder flash; the bloom curves are read over 0..1 of it.
    /// </summary>
    private const float ThunderSec = 1f;

    /// <summary>
    /// Weight of the night grading: 0 by day, 1 by night.
    /// </summary>
    public float NightWeight;
    public float BloomIntensity;
    public float BloomThreshold;

    private WorldTimeState _targetTime = WorldTimeState.Day;
    private Coroutine _timeChange;

    private static PostProcessingEffect Current => MainController.Instance.PostProcessingEffect;

    public void Awake()
    {
        // The state is static, so a new mission starts from day.
        TimeController.WorldTimeState = WorldTimeState.Day;
    }

    public static void StartDay()
    {
        Current.ChangeTime(WorldTimeState.Day, GameDataManager.Settings.TimeChangeSpeedDaySec);
    }

    public static void StartNight()
    {
        Current.ChangeTime(WorldTimeState.Night, GameDataManager.Settings.TimeChangeSpeedNightSec);
    }

    /// <summary>
    /// Coroutine: the bloom follows the two curves for one flash, then returns to its values.
    /// </summary>
    public static IEnumerator Thunder(AnimationCurve bloomIntensive, AnimationCurve bloomThreshold)
    {
        var effect = Current;
        float intensity = effect.BloomIntensity;
        float threshold = effect.BloomThreshold;
        for (float time = 0; time < ThunderSec; time += Time.deltaTime)
        {
            effect.BloomIntensity = bloomIntensive.Evaluate(time / ThunderSec);
            effect.BloomThreshold = bloomThreshold.Evaluate(time / ThunderSec);
            yield return null;
        }

        effect.BloomIntensity = intensity;
        effect.BloomThreshold = threshold;
    }

    /// <summary>
    /// A request for the time already reached or under way is ignored; the other one restarts the
    /// change from the current weight.
    /// </summary>
    private void ChangeTime(WorldTimeState target, float sec)
    {
        if (_targetTime == target)
        {
            return;
        }

        _targetTime = target;
        if (_timeChange != null)
        {
            StopCoroutine(_timeChange);
        }

        _timeChange = StartCoroutine(ChangeTimeInner(target, sec));
    }

    /// <summary>
    /// Runs in plain time, not game speed, so the change also ends while the game is stopped.
    /// </summary>
    private IEnumerator ChangeTimeInner(WorldTimeState target, float sec)
    {
        TimeController.WorldTimeState = WorldTimeState.isСhanging;
        float from = NightWeight;
        float to = target == WorldTimeState.Night ? 1f : 0f;
        for (float time = 0; time < sec; time += Time.deltaTime)
        {
            NightWeight = Mathf.Lerp(from, to, time / sec);
            yield return null;
        }

        NightWeight = to;
        TimeController.WorldTimeState = target;
        _timeChange = null;
    }
}
