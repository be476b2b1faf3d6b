/*
 * Attacks the nearest aim in a box around the unit. Each frame it collects AimComponents from
 * colliders on AimLayers within Distance on x and z and one unit on y, then drives a two-state
 * machine. Finding an aim while Idle raises OnStartDealingDamage and switches to preparing; losing
 * every aim while preparing raises OnAimLost and returns to Idle. While preparing, a
 * game-speed-scaled timer counts down and then strikes the nearest aim, either directly (Melee) or
 * by firing a bullet (Range). A positive Cooldown re-arms the timer after a strike; otherwise the
 * component deactivates.
 */
using System;
using System.Linq;
using SceneMain.Prefabs;
using SceneMain.Prefabs.Units;
using UnityEngine;

namespace SceneMain.Components
{
    public class DelayedDamageSourceComponent : MonoBehaviour
    {
        public delegate void StartDealingDamage();

        public event StartDealingDamage OnStartDealingDamage;

        public delegate void AimLost();

        public event AimLost OnAimLost;

        private enum State
        {
            Idle,
            PrepareToNextAttack
        }

        private bool _isActive = true;
        private AimComponent _aim;
        /// <summary>
        /// Starts at zero and is not reset on returning to Idle, so a strike can come on the frame
        /// after the switch to preparing.
        /// </summary>
        private float _timeToNextStrike;
        private State _currentState;

        public string BulletCode;

        public float Damage = 1;
        public float Distance = 0.1f;

        public float Cooldown = 5;

        public LayerMask AimLayers;

        public string OrxAttackTypeCode = "Melee";
        public float Shot_Y_offset = 0;

        public void Update()
        {
            if (!_isActive)
                return;
            Vector3 cubeSize = new Vector3(
                    Distance,
                    1,
                    Distance
                );

            var aimsInArea = Physics.OverlapBox(transform.position, cubeSize, Quaternion.identity, AimLayers)
                .Select(x => x.transform.GetComponent<AimComponent>())
                .Where(x => x != null)
                .ToList();
            if (!aimsInArea.Any())
            {
                if (_currentState == State.PrepareToNextAttack)
                {
                    _currentState = State.Idle;
                    OnAimLost?.Invoke();
                }

                return;
            }

            // Sorted by distance from this object so the closest aim is attacked; ties keep their
            // overlap order.
            aimsInArea = aimsInArea.OrderBy(x => Vector3.Distance(transform.position, x.transform.position))
                .ToList();
            var aim = aimsInArea.First();

            switch (_currentState)
            {
                case State.Idle:
                    _currentState = State.PrepareToNextAttack;
                    OnStartDealingDamage?.Invoke();
                    break;

                case State.PrepareToNextAttack:

                    if (_timeToNextStrike > 0.0f)
                    {
                        _timeToNextStrike -= Time.deltaTime * MainController.Instance.GameSpeed;
                    }
                    else
                    {
                        switch (OrxAttackTypeCode)
                        {
                            case "Melee":
                                DealDamage(aim);
                                break;

                            case "Range":
                                Shot(aim);
                                break;

                            default:
                                // An unknown attack code throws on each frame that a strike is
                                // due.
                                throw new NotImplementedException($"Не найден тип атаки {OrxAttackTypeCode}");
                        }
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void Shot(AimComponent aim)
        {
            MainController.Instance.AudioSFX_Controller.PlayShot();
            SpawnArrow(aim);
            if (gameObject.GetComponent<BaseUnitPrefab>())
            {
                gameObject.GetComponent<BaseUnitPrefab>().Shot();
            }
        }

        public void SpawnArrow(AimComponent target)
        {
            var bullet = MainController.Instance.BulletsContainer.GetItem(BulletCode);
            // Range and owner are only set when the item has a BulletPrefab component; the trail
            // is cleared either way, so it starts empty before Activate.
            if (bullet.GetComponent<BulletPrefab>())
            {
                var bulletNew = bullet.GetComponent<BulletPrefab>();
                bulletNew._startTowerRange = Distance;
                bulletNew.SourceDamageUnit = transform;
            }
            bullet.BulletTrail.Clear();
            // MapHelper.ConvertToMap takes z before x, then Shot_Y_offset.
            bullet.Activate(Utils.MapHelper.ConvertToMap(gameObject.transform.position.z, gameObject.transform.position.x, Shot_Y_offset), target, Damage);

            if (Cooldown > 0)
            {
                _timeToNextStrike = Cooldown;
            }
            else
            {
                _isActive = false;
            }
        }

        public void DealDamage(AimComponent aim)
        {
            // The source is recorded before damage, so it is already set when the aim's damage
            // handlers run.
            aim.AddSourceDamageTaken(transform);
            aim.AddDamage(Damage);
            if (Cooldown > 0)
            {
                _timeToNextStrike = Cooldown;
            }
            else
            {
                _isActive = false;
            }
        }
    }
}
