using GameData;
using SceneMain.Components;
using UnityEngine;

namespace SceneMain.Prefabs.Units
{
    /// <summary>
    /// The sprite twin that a 3D unit drives: position, facing and animation states.
    /// </summary>
    public interface IBaseUnitPrefab2D
    {
        Transform transform { get; }
        void Init(IUnitModel model, AimComponent aimComponent);
        void Die();
        void MoveTo(Vector2 newPosition);
        void StartDealingDamage();
        void StopDealingDamage();
        void Shot();
        void IdleState();
        void ActionState();
        void Freeze(bool value);
        void Cast(bool value);
        void ObjectActive(bool value);
    }
}
