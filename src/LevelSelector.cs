/*
 * Campaign map controller: Start places each saved mission into its MissionCase slot, then
 * MapUpdate works out which stages are open. Each frame a 3D raycast from the mouse either hovers
 * or starts an unpassed mission in an open stage. A stage opens when the stage before it holds a
 * passed mission, and the stage three behind the furthest open one becomes corrupted.
 * _currentLastStageIndex carries the furthest open stage to the camera focus.
 */
using System.Linq;
using PlayerData;
using PlayerData.Models;
using SceneMain;
using UnityEngine;
using Core.Enums;

public class LevelSelector : MonoBehaviour
{
    /// <summary>
    /// Global maps container
    /// </summary>
    public MissionMapStage[] Stage;

    /// <summary>
    /// Level scene controller
    /// </summary>
    public SceneStateController SceneStateController;

    /// <summary>
    /// Cam
    /// </summary>
    public Camera _Camera;

    public SpriteRenderer StartCorruption;
    public SpriteRenderer EndCorruption;

    private int _currentLastStageIndex = 0;

    public void Start()
    {
        LoadChamping();
    }

    public void Update()
    {
        MouseController();
    }

    private void OnEnable()
    {
        FocusCameraOnLastStage();
    }

    /// <summary>
    /// Check collider
    /// </summary>
    private void MouseController()
    {
        // This needs 3D colliders on the mission cases; the ray is rebuilt from the current mouse
        // position every frame.
        if (!Physics.Raycast(_Camera.ScreenPointToRay(Input.mousePosition), out var hit))
        {
            return;
        }

        if (hit.collider.GetComponent<MissionCase>() == null)
        {
            return;
        }

        var mission = hit.collider.GetComponent<MissionCase>();
        // Locked or already passed missions neither glow nor start.
        if (!mission.Active || mission.IsPassed)
        {
            return;
        }

        // GetKeyDown fires only on the press frame, so holding the button starts the mission once.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            mission.Event_onClick();
            SceneStateController.ChangeScene(SceneState.Main);
        }
        else
        {
            mission.Event_onHover();
        }
    }

    /// <summary>
    /// Global UpdateMap
    /// </summary>
    public void MapUpdate()
    {
        DisableAllMap();

        //First Stage active
        SetStateStage(true, 0);

        //Iterate over Stages; the last one has no next stage to unlock
        for (var stageIndex = 0; stageIndex < Stage.Length - 1; stageIndex++)
        {
            // IsSet filters out empty slots first, because IsPassed reads the mission directly and
            // would fail on an unset slot; Find returns null when nothing is passed.
            var passedMission = Stage[stageIndex].map
                .ToList()
                .Where(x => x.IsSet)
                .ToList()
                .Find(x => x.IsPassed);

            if (!passedMission)
            {
                continue;
            }

            SetStateStage(true, stageIndex + 1);
            _currentLastStageIndex = stageIndex + 1;

            // A pass in stage 2 opens stage 3 and corrupts stage 0; a pass in stage 3 opens stage
            // 4 and corrupts stage 1.
            var corruptedIndex = _currentLastStageIndex - 3;
            if (corruptedIndex >= 0)
            {
                CorruptedStage(corruptedIndex);
            }

            FocusCameraOnLastStage();
        }
    }

    /// <summary>
    /// Load from file all seted maps and set type for current map
    /// </summary>
    private void LoadChamping()
    {
        // This runs from Start, so CurrentCampaign must already exist, and each mission's
        // StageNumber and PlaceNumber must index an existing slot.
        foreach (var mission in PlayerDataManager.Player.CurrentCampaign.Missions)
        {
            Stage[mission.StageNumber].map[mission.PlaceNumber].Init(mission);
        }

        MapUpdate();
    }

    /// <summary>
    /// Disable all level maps
    /// </summary>
    private void DisableAllMap()
    {
        foreach (var stage in Stage)
        {
            foreach (var map in stage.map)
            {
                map.SetState(false);
            }
        }
    }

    /// <summary>
    /// Corruption index stage
    /// </summary>
    /// <param name="index"></param>
    public void CorruptedStage(int index)
    {
        if (!StartCorruption.enabled)
        {
            StartCorruption.enabled = true;
        }

        Stage[index].Corruption.enabled = true;
        foreach (var map in Stage[index].map)
        {
            if (map != null)
            {
                map.CorruptedMap();
            }
        }

        // MapUpdate never reaches the last stage here, since it corrupts at most index Length
        // minus four; only outside callers can turn on EndCorruption.
        if (index == Stage.Length - 1)
        {
            EndCorruption.enabled = true;
        }
    }

    /// <summary>
    /// Allow to change active state in stage index
    /// </summary>
    /// <param name="enable"></param>
    /// <param name="index"></param>
    public void SetStateStage(bool enable, int index)
    {
        foreach (var map in Stage[index].map)
        {
            map.SetState(enable);
        }
    }

    private void FocusCameraOnLastStage()
    {
        // First throws if no slot in that stage is active, which happens when the stage has no
        // assigned missions, since SetState hides empty slots. On the first enable this runs
        // before Start, with index 0.
        var mission = Stage[_currentLastStageIndex].map.First(x => x.gameObject.activeSelf);
        _Camera.transform.position = new Vector3(
            _Camera.transform.position.x,
            mission.transform.position.y,
            _Camera.transform.position.z);
    }
}
