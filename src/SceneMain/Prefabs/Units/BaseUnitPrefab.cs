/*
 * Base class for 3D units that are mirrored by a 2D prefab. The protected Init copies the unit
 * model's damage settings into the DelayedDamageSourceComponent and subscribes to its start and
 * aim-lost events, which switch CurrentUnitState. It also sets the AimComponent's health and
 * initialises the mirror. Subclasses must call Init before using the other members, which forward
 * state and movement to the mirror. A unit counts as alive while its GameObject is active, so Die
 * deactivates the object after notifying the mirror.
 */
using GameData;
using SceneMain.Components;
using UnityEngine;
using Utils;

namespace SceneMain.Prefabs.Units
{
  public abstract class BaseUnitPrefab : MonoBehaviour, IMortal, IEntity3D, IEntity
  {
    private DelayedDamageSourceComponent _damageComponent;
    public AimComponent AimComponent;
    public AimComponent Target;

    // Mirror
    protected IBaseUnitPrefab2D UnitMirror;


    public enum UnitState
    {
      Idle, Walking, DealingDamage, LookingForAim, GoingHome
    }

    public UnitState CurrentUnitState;
    public string Code;
    public string EntityCode => Code;

    Transform IEntity.transform => transform;

    public abstract void Init<T>(string code, T prefab2D) where T : class, IEntity;
    public bool IsAlive => gameObject.activeSelf;

    protected void Init(IUnitModel model, IBaseUnitPrefab2D unitMirror)
    {
      // Damage Zone Component
      _damageComponent = GetComponent<DelayedDamageSourceComponent>();
      _damageComponent.Damage = model.Damage;
      _damageComponent.Cooldown = model.DamageFrequencySec;
      _damageComponent.Distance = model.DamageDistance;
      _damageComponent.OrxAttackTypeCode = model.AttackTypeCode;
      _damageComponent.BulletCode = model.BulletCode;

      // Handlers are added on every call, so calling Init twice on the same object subscribes them
      // twice.
      _damageComponent.OnStartDealingDamage += DamageComponentOnOnStartDealingDamage;
      _damageComponent.OnAimLost += DamageComponentOnOnAimLost;

      AimComponent = GetComponent<AimComponent>();
      AimComponent.Init(model.Health);

      UnitMirror = unitMirror;
      UnitMirror.Init(model, AimComponent);
    }

    public void Die()
    {
      UnitMirror.Die();
      gameObject.SetActive(false);
    }

    /// <summary>
    /// Converts the 3D position into 2D map coordinates and moves the mirror there.
    /// </summary>
    protected virtual void UpdateMirror()
    {
      // Mirror prefab manage
      UnitMirror.MoveTo(Map2DHelper.ConvertToMap(transform.position));
    }

    protected virtual void DamageComponentOnOnAimLost()
    {
      CurrentUnitState = UnitState.Idle;
      UnitMirror.StopDealingDamage();
    }

    protected virtual void DamageComponentOnOnStartDealingDamage()
    {
      CurrentUnitState = UnitState.DealingDamage;
      UnitMirror.StartDealingDamage();
    }

    public virtual void Shot()
    {
      UnitMirror.Shot();
    }

    protected virtual void IdleState()
    {
      UnitMirror.IdleState();
    }

    protected virtual void ActionState()
    {
      UnitMirror.ActionState();
    }

    public void DamageState(float procent)
    {
    }
  }
} 
