/*
 * Tracks health for a damageable object and reports every change to the IMortal found in its
 * parents. Damage lowers health, calls DamageState with the remaining fraction and raises
 * OnDamageTaken; reaching zero marks the object dead and calls Die. Init(int) sets the base
 * values, while the parameterless Init only turns on regeneration. Regeneration adds one point per
 * cooldown of game-speed-scaled time while the object is alive and below maximum. Restore revives
 * a dead object at half health.
 */
using SceneMain.Prefabs;
using UnityEngine;

namespace SceneMain.Components
{
    public class AimComponent : MonoBehaviour
    {
        public delegate void DamageTaken();

        public event DamageTaken OnDamageTaken;

        private bool _isAutoRegenAllowed;

        [Tooltip("The larger the number, the higher the priority")]
        public int Priority = 1;

        public Transform LastDamageTransform = null;

        public int BasicHealth { get; private set; }

        public int BasicPriority { get; private set; }
        public bool IsAlive { get; private set; } = true;

        public int Health = 100;

        public int CurrentHealth;
        /// <summary>
        /// Seconds of game-speed-scaled time left before the next regenerated point.
        /// </summary>
        private float _newxtLifeRegenTickSec;

        public IMortal MortalObject = null;

        private void Start()
        {
            MortalObject = transform.GetComponentInParent<IMortal>();
        }

        public void Update()
        {
            if (_isAutoRegenAllowed && IsAlive && CurrentHealth < Health)
            {
                if (_newxtLifeRegenTickSec <= 0)
                {
                    CurrentHealth++;
                    // Regeneration goes through the same DamageState call, so views update as
                    // health climbs back.
                    MortalObject.DamageState((float)CurrentHealth / Health);
                    _newxtLifeRegenTickSec = Utils.GameDataManager.Settings.ResurrectLifeRegenCoodownCooldownSec;
                }
                else
                {
                    _newxtLifeRegenTickSec -= Time.deltaTime * MainController.Instance.GameSpeed;
                }
            }
        }

        public void Init(int health)
        {
            BasicPriority = Priority;
            BasicHealth = health;
            Health = health;
            CurrentHealth = Health;
        }

        public void AddDamage(float damage)
        {
            if (IsAlive)
            {
                // Damage is floored before subtraction: 2.9 removes 2 points, and anything below 1
                // removes none.
                CurrentHealth -= Mathf.FloorToInt(damage);

                MortalObject.DamageState((float)CurrentHealth / Health);
                OnDamageTaken?.Invoke();

                // IsAlive is cleared before Die, so later hits are ignored and Die runs once per
                // death.
                if (CurrentHealth <= 0)
                {
                    IsAlive = false;
                    OnDeath();
                }
            }
        }

        public void AddSourceDamageTaken(Transform source)
        {
            LastDamageTransform = source;
        }

        private void OnDeath()
        {
            MortalObject.Die();
        }

        public void Init()
        {
            _isAutoRegenAllowed = true;
        }

        public void Restore()
        {
            if (!IsAlive)
            {
                IsAlive = true;
                _newxtLifeRegenTickSec = Utils.GameDataManager.Settings.ResurrectLifeRegenCoodownCooldownSec;
                // Integer division: a maximum of 101 revives at 50.
                CurrentHealth = Health / 2;
            }
        }

        public void ApplyUpgradeHealth(int newStatsCurrentHealth, int newStatsMaxHealth)
        {
            // Upgrades are ignored while dead.
            if (IsAlive)
            {
                CurrentHealth = newStatsCurrentHealth;
                Health = newStatsMaxHealth;
            }
        }

        public void ApplyUpgradePriority(int newStatsPriority)
        {
            if (IsAlive)
            {
                Priority = newStatsPriority;
            }
        }
    }
}
