/*
 * One clickable mission slot on the campaign map. Init binds a saved mission and its mission type.
 * SetState opens or locks the slot, and hides it when no mission is bound. UpdateImage picks the
 * sprite by priority: hover glow, then corruption, then passed, then normal. Each hover trigger
 * lasts 0.2 seconds, and open slots refresh their sprite every frame.
 */
using System;
using System.Collections;
using Core.Enums;
using PlayerData;
using PlayerData.Models;
using SceneMain;
using UnityEngine;
using Utils;

[Serializable]
public class MissionCase : MonoBehaviour
{
    private bool _isGlowing;

    private PlayerMission _mission;
    private GameData.MissionTypeModel _missionType;

    public SpriteRenderer Container;

    public bool Active = false;

    public GameObject ActiveImage;

    /// <summary>
    /// This reads _mission without a null check, so test IsSet first on slots that may be empty.
    /// </summary>
    public bool IsPassed => _mission.IsPassed;
    public bool IsSet => _mission != null;

    public bool IsCorrupted { get; private set; }

    #region Methods

    public void Init(PlayerMission mission)
    {
        _mission = mission;
        // A mission with no type code falls back to the default type from settings; both lookups
        // must find their codes.
        var missionTypeCode =
            GameDataManager.Missions[mission.MissionCode].MissionTypeCode ??
            GameDataManager.Settings.DefaultMissionTypeCode;
        _missionType = GameDataManager.MissionTypes[missionTypeCode];
    }

    public void Event_onClick()
    {
        PlayerService.StartMission(_mission.MissionCode);
    }

    public void Event_onHover()
    {
        // Repeated hovers while glowing are ignored, so calling this every frame keeps at most one
        // timer running.
        if (_isGlowing)
        {
            return;
        }

        _isGlowing = true;
        StartCoroutine(HoverInner());
    }

    public void Update()
    {
        if (Active)
        {
            // Turns the marker by -0.02 degrees around z each frame and refreshes the sprite,
            // which is how the hover glow shows and clears on open slots.
            ActiveImage.transform.Rotate(new Vector3(0f, 0f, -0.02f));
            UpdateImage();
        }
    }

    /// <summary>
    /// Damages the map
    /// </summary>
    public void CorruptedMap()
    {
        IsCorrupted = true;
        UpdateImage();
    }

    public void SetState(bool enable)
    {
        // Runs first, so empty slots are hidden and bound ones shown again before colors and
        // markers are set.
        MissionCheck();

        if (enable)
        {
            Active = true;
            Container.color = Color.white;
        }
        else
        {
            Active = false;
            Container.color = new Color(.5f, .5f, .5f);
        }

        if (_mission != null && _mission.IsPassed)
        {
            ActiveImage.SetActive(false);
        }
        else
        {
            ActiveImage.SetActive(Active);
        }

        UpdateImage();
    }

    #endregion

    #region Inner Methods

    private void MissionCheck()
    {
        if (_mission == null)
        {
            gameObject.SetActive(false);
            return;
        }

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    private void UpdateImage()
    {
        if (_isGlowing)
        {
            Container.sprite = AssetBundleLoader.GetSprite(_missionType.ImageSelected, false);
            return;
        }

        if (_mission == null)
        {
            return;
        }

        if (IsCorrupted)
        {
            Container.sprite = AssetBundleLoader.GetSprite(_missionType.ImageCorrupted, false);
            return;
        }

        if (_mission.IsPassed)
        {
            Container.sprite = AssetBundleLoader.GetSprite(_missionType.ImagePassed, false);
        }
        else
        {
            Container.sprite = AssetBundleLoader.GetSprite(_missionType.Image, false);
        }
    }

    private IEnumerator HoverInner()
    {
        yield return new WaitForSeconds(.2f);
        _isGlowing = false;
    }

    #endregion
}
