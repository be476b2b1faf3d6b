/*
 * Draws a Tower model and fires it each frame. Update redraws when the tower's state changes.
 * While the tower is Active, Update alternates between trying to fire and a cooldown counted in
 * game-speed-scaled seconds. TryFire finds colliders on the "3D Orx" layer in a box around the
 * tower and picks the highest-priority target, then the nearest. Fire launches ArrowCount pooled
 * bullets at that target. The sprite and flag colour follow the tower level, which can only rise
 * through LevelUpdate.
 */
using Core;
using SceneMain.Components;
using System.Linq;
using Effects;
using UnityEngine;
using Utils;

namespace SceneMain.Prefabs
{
  public class TowerPrefab : MonoBehaviour
  {
    Tower _tower;

    Tower.State _currentState;
    bool _isCoolingDown = false;
    float _attackCdTimeLeftSec = 0f;

    int _currentTowerLevel;
    bool _debugGizmosInScene = false;

    public SpriteRenderer Image, FlagImage;
    public cakeslice.Outline Outline;
    public Overlay AreaEffectOverlay;

    public void Init(Tower tower)
    {
      _tower = tower;
      _currentState = _tower.CurrentState;
      // The starting level comes from the first castle part; First throws if CastleParts is empty.
      _currentTowerLevel = _tower.CastleParts.First().Structure.CastleLevel;

      UpdateView();
    }

    public void Update()
    {
      if (_currentState != _tower.CurrentState)
      {
        _currentState = _tower.CurrentState;
        UpdateView();
      }

      switch (_tower.CurrentState)
      {
        case Tower.State.Active:

          if (_isCoolingDown)   // Cooling down after attack
          {
            // Example: AttackCdRpm 30 gives a 2-second cooldown, which ends after 1 real second at
            // GameSpeed 2.
            if (_attackCdTimeLeftSec > 0) { _attackCdTimeLeftSec -= Time.deltaTime * MainController.Instance.GameSpeed; }
            // Checked after the decrement, so the cooldown ends on the same frame it reaches zero.
            if (_attackCdTimeLeftSec <= 0) { _isCoolingDown = false; }
          }
          else      // READY TO FIRE
          {
            if (TryFire())
            {
              _attackCdTimeLeftSec = 60f / _tower.AttackCdRpm;
              _isCoolingDown = true;
            }
          }
          break;
        default:
          break;
      }
    }

    public void LevelUpdate(int level)
    {
      // Equal or lower levels are ignored, so the view never steps down.
      if (level > _currentTowerLevel)
      {
        _currentTowerLevel = level;
        UpdateView();
      }
    }

    #region Area Effect Overlay
    public void TurnAreaEffectOn()
    {
      AreaEffectOverlay.enabled = true;
    }

    public void TurnAreaEffectOn(int i)
    {
      AreaEffectOverlay.color = i;
      AreaEffectOverlay.enabled = true;
    }

    public void TurnAreaEffectOff()
    {
      AreaEffectOverlay.enabled = false;
    }
    #endregion

    #region TurnSelectedEffectOnOff 

    public void TurnSelectedEffectOn(int colorCode)
    {
      Outline.color = colorCode;
      Outline.enabled = true;
    }

    public void TurnSelectedEffectOff()
    {
      Outline.enabled = false;
    }
    #endregion

    private bool TryFire()
    {
      // OverlapBox takes half extents, so the box spans 2×Radius on X and Z and 2 units on Y.
      var size = new Vector3(_tower.Radius, 1, _tower.Radius);

      var orxZoneColliders = Physics.OverlapBox(MapHelper.ConvertToMap(_tower.X, _tower.Y), 
        size, Quaternion.identity, LayerMask.GetMask("3D Orx"));

      if (!orxZoneColliders.Any()) { return false; }

      var targetOrx = orxZoneColliders.Select(x => x.transform.GetComponent<AimComponent>())
        .OrderByDescending(x => x.Priority)
        .ThenBy(x => Vector3.Distance(transform.position, x.transform.position))
        .FirstOrDefault();

      var hasTarget = targetOrx != null;
      if (hasTarget) { Fire(targetOrx); }

      return hasTarget;
    }


    void Fire(AimComponent target)
    {
      MainController.Instance.AudioSFX_Controller.PlayShot();

      for (var i = 0; i < _tower.ArrowCount; i++)
      {
        var arrow = MainController.Instance.BulletsContainer.GetItem(_tower.BulletCode);

        // Range is passed only to bullets that carry a BulletPrefab.
        if (arrow.GetComponent<BulletPrefab>())
        {
            arrow.GetComponent<BulletPrefab>()._startTowerRange = _tower.Radius;
        }

        // Clears the pooled bullet's trail before it is relaunched from the tower.
        arrow.BulletTrail.Clear();
        arrow.Activate(MapHelper.ConvertToMap(_tower.X, _tower.Y), target, _tower.Damage);
      }
    }

    #region DrawTower
    void UpdateView()
    {
      Image.sprite = ImageHelper.GetTowerSprite(_currentTowerLevel);
      // Flag colours are indexed by tower level.
      FlagImage.color = Constants.Colours.TowerFlags[_currentTowerLevel];

      // A destroyed tower hides only its main image.
      Image.gameObject.SetActive(_tower.CurrentState != Tower.State.Destroyed);
    }
    #endregion VisualizeTower
  }
}
