/*
 * A screen marker for one wave, run as a two-state machine. In Preparing, it counts down to the
 * spawn time and keeps the icon over the target's screen point. When the target is off screen, it
 * clamps the icon to an edge band and points an arrow toward the target. In Spawn, it follows a
 * random unit of the wave until that unit leaves fog, then removes and destroys itself.
 */
using System.Collections.Generic;
using Core.Enums;
using UnityEngine;
using UnityEngine.UI;
using SceneMain;

/// <summary>
/// Индикатор указывающий на то в какую сторону надо смотреть чтобы увидеть приближающуюся волну.
/// </summary>
public class WaveScreenIndicator : MonoBehaviour
{
    private GameData.Wave _waveInfo;
    /// <summary>
    /// The spawn-point object that was the first Target. It is kept so DestroyIndicator can remove
    /// it after Target has moved on to units.
    /// </summary>
    private GameObject _createdSpawnPoint;
    /// <summary>
    /// Seconds of game time left until the spawn; set in Init and lowered by WaveTimer.
    /// </summary>
    private float _currentTime;

    public Image Image;
    public Image Arrow;
    public Text Timeleft;

    public Transform Target;
    public WaveIndicatorState CurrentState;

    public void Update()
    {
        switch (CurrentState)
        {
            case (WaveIndicatorState.Preparing):
                WaveTimer();
                PreparingStateUpdate();
                break;
            case (WaveIndicatorState.Spawn):
                SpawnStateUpdate();
                break;

        }
    }

    public void PreparingStateUpdate()
    {
        float offsetX = Image.GetPixelAdjustedRect().width / 2 + (Arrow.GetPixelAdjustedRect().width) * 1.5f;
        float offsetY = Image.GetPixelAdjustedRect().height / 2 + (Arrow.GetPixelAdjustedRect().height) * 1.5f;
        Vector2 screenTarget = Camera.main.WorldToScreenPoint(Target.position);
        // Only an off-screen target gets the arrow and the clamping; an on-screen target has the
        // icon placed directly over it.
        if (screenTarget.x > Screen.width || screenTarget.x < 0 || screenTarget.y > Screen.height || screenTarget.y < 0)
        {
            Arrow.enabled = true;
            // For example, on a 1200x700 screen with both offsets at 30, x is clamped to 30–70 or
            // 1130–1170, depending on the target's side, and y to 230–470.
            var minVerticalX = Screen.width / 12f;
            var minHorizontalY =  Screen.height /3.5f;
            Vector2 verticalLimitsX = new Vector2(offsetX, minVerticalX - offsetX);
            Vector2 verticalRightLimitsX = new Vector2(Screen.width - offsetX, Screen.width - minVerticalX + offsetX);
            Vector2 limitsY = new Vector2(minHorizontalY + offsetY, Screen.height - minHorizontalY - offsetY);

            if (Target != null)
            {
                // The direction from the icon to the target sets the arrow's spot on the icon's
                // edge, using the cosine and sine of the angle scaled by the icon's width and
                // height.
                var dir = ((Vector3)screenTarget - transform.position).normalized;
                var angle = Mathf.Atan2(dir.y, dir.x);
                var xDir = Mathf.Cos(angle) * Image.GetPixelAdjustedRect().width;
                var yDir = Mathf.Sin(angle) * Image.GetPixelAdjustedRect().height;
                Arrow.transform.localPosition = new Vector2(xDir, yDir);
                var lookRot = Quaternion.LookRotation(dir);
                Arrow.rectTransform.localRotation = lookRot.eulerAngles.y == 270 ? Quaternion.Euler(0, 0, lookRot.eulerAngles.x + 90) : Quaternion.Euler(0, 0, -(lookRot.eulerAngles.x + 90));
            }
            screenTarget.x = screenTarget.x > Screen.width / 2f ? Mathf.Clamp(screenTarget.x, verticalRightLimitsX.y, verticalRightLimitsX.x) : Mathf.Clamp(screenTarget.x, verticalLimitsX.x, verticalLimitsX.y);
            screenTarget.y = Mathf.Clamp(screenTarget.y, limitsY.x, limitsY.y);
        }
        else
        {
            Arrow.enabled = false;
        }

        Image.transform.position = screenTarget;
    }
    public void SpawnStateUpdate()
    {
        if (Target == null)
        {
            Target = MainController.Instance.AstarOrxController.GetRandomOrxInWave(_waveInfo);
            return;
        }
        // Once the tracked unit's tile is no longer fog, the indicator removes itself.
        if (!MainController.Instance.TileController.PointIsFog(Utils.MapHelper.ConvertMapToPoint(Target.position)))
        {
            DestroyIndicator();
            return;
        }
        if (!Target.gameObject.activeSelf)
        {
            Target = MainController.Instance.AstarOrxController.GetRandomOrxInWave(_waveInfo);
        }
        // Unlike the Preparing path, this path converts the position through
        // Map2DHelper.ConvertToMap before projecting it to the screen.
        Vector2 screenTarget = Camera.main.WorldToScreenPoint(Utils.Map2DHelper.ConvertToMap(Target.position));
        Image.transform.position = screenTarget;
    }
    public void WaveTimer()
    {
        _currentTime -= Time.deltaTime * SceneMain.MainController.Instance.GameSpeed;
        // For example, 125.7 s shows as 02:05.
        var minutes = Mathf.Floor(_currentTime / 60);
        var seconds = Mathf.Floor(_currentTime % 60);

        // The warning starts once the remaining time is shorter than the warning clip. It is not
        // started in the last second or while it is already playing.
        if (_currentTime < MainController.Instance.AudioSFX_Controller.WaveWarning.length && _currentTime > 1 && !MainController.Instance.AudioSFX_Controller.WaveWarningEffect.isPlaying)
        {
            MainController.Instance.AudioSFX_Controller.PlayWaveWarning();
        }

        Timeleft.text = minutes.ToString("00") + ":" + seconds.ToString("00");
    }
    public void DestroyIndicator()
    {
        MainController.Instance.WaveScreenIndicatorController.Indicators.Remove(_waveInfo.Code);
        Destroy(_createdSpawnPoint);
        Destroy(gameObject);
    }
    /// <summary>
    /// Init reads Target, so the caller must assign it first. The countdown starts at the wave's
    /// spawn time minus the time already elapsed.
    /// </summary>
    public void Init(GameData.Wave wave)
    {
        _waveInfo = wave;
        _createdSpawnPoint = Target.gameObject;
        _currentTime = wave.SpawnTimeFromStartSec - MainController.TimeFromStartSec;
        UpdateImage();
    }
    public void SetState(WaveIndicatorState state)
    {
        if (state == WaveIndicatorState.Spawn)
        {
            Timeleft.enabled = false;
            Arrow.enabled = false;
            Target = MainController.Instance.AstarOrxController.GetRandomOrxInWave(_waveInfo);
            MainController.Instance.AudioSFX_Controller.WaveWarningEffect.Stop();
            MainController.Instance.AudioSFX_Controller.PlayWaveStart();
            SpawnStateUpdate();
        }
        CurrentState = state;
        // The sprite depends on CurrentState, so it is refreshed after the state is set.
        UpdateImage();
    }
    public void UpdateImage()
    {
        SetWaveLevelImage(_waveInfo.Level);
    }
    private void SetWaveLevelImage(WaveType type)
    {
        switch (type)
        {
            case (WaveType.Normal):
                Image.sprite = Utils.AssetBundleLoader.GetSprite(CurrentState == WaveIndicatorState.Preparing ? "SmallWaveIncoming" : "Small_Wave_IsHere", false);
                break;
            case (WaveType.Elit):
                Image.sprite = Utils.AssetBundleLoader.GetSprite(CurrentState == WaveIndicatorState.Preparing ? "BigWaveIncoming" : "Big_Wave_IsHere", false);
                break;
            case (WaveType.Boss):
                Image.sprite = Utils.AssetBundleLoader.GetSprite(CurrentState == WaveIndicatorState.Preparing ? "BossWaveIncoming" : "Big_Wave_IsHere", false);
                break;
        }
    }

}
