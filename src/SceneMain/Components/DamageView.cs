/*
 * Shows an object's damage state. UpdateDamageView takes the remaining health fraction and picks a
 * band. It sets the health bar colour, sizes the fire particle systems from settings and restarts
 * them when the counts change. At zero or below it clears the fires and plays a random explosion
 * and smoke. The health bar shows for a set lifetime after each update while health is below full,
 * or for as long as ShowHealthBar holds it. Particle simulation speed follows the game speed
 * through the OnGameSpeedChanged subscription made in Start.
 */
using UnityEngine;

namespace SceneMain.Components
{
    public class DamageView : MonoBehaviour
    {
        private float _currentPercentHp = 1.0f;
        /// <summary>
        /// Seconds the health bar stays visible after the last damage update; zero or less means
        /// hidden unless it is shown indefinitely.
        /// </summary>
        private float _currentLifetime;
        private bool _showHealthBarInfinitely;

        public ParticleSystem SmallFire;

        public ParticleSystem BigFire;
        public ParticleSystem Boom;
        public ParticleSystem DestroyState;

        public GameObject HealthBar;
        public SpriteRenderer MaxHealthImage;
        public SpriteRenderer CurrentHealthImage;

        private Color _healthBarColor;

        /// <summary>
        /// Read from settings in Start, overwriting any value set in the inspector.
        /// </summary>
        public float _lifetimeHealthBar;

        private void Start()
        {
            _lifetimeHealthBar = Utils.GameDataManager.Settings.DamageView_HealthBarLifeTimeSec;
            _healthBarColor = Color.green;
            UpdateHealthBar();
            MainController.Instance.OnGameSpeedChanged += UpdateSpeed;
        }

        public void Update()
        {
            if (_currentLifetime > 0)
            {
                // The bar timer runs on plain deltaTime and ignores game speed, while the
                // particles follow it. The bar is hidden once the timer runs out.
                _currentLifetime -= Time.deltaTime;
                if (_currentLifetime <= 0)
                    UpdateHealthBar();
            }
        }

        private void SetSpeed(ParticleSystem particle)
        {
            // MainModule is a struct wrapper over the particle system, so setting a property on
            // the local copy changes the system itself.
            ParticleSystem.MainModule main = particle.main;
            main.simulationSpeed = MainController.Instance.GameSpeed;
        }

        public void UpdateSpeed()
        {
            SetSpeed(SmallFire);
            SetSpeed(BigFire);
            SetSpeed(Boom);
            SetSpeed(DestroyState);
        }

        public void ShowHealthBar()
        {
            _showHealthBarInfinitely = true;
            UpdateHealthBar();
        }

        public void HideHealthBar()
        {
            _showHealthBarInfinitely = false;
            UpdateHealthBar();
        }

        public void UpdateDamageView(float value)
        {
            _currentPercentHp = value;
            ParticleSystem.MainModule mainSmallFire = SmallFire.main;
            ParticleSystem.MainModule mainBigFire = BigFire.main;

            // Every update restarts the bar's visible lifetime, including at full health, where
            // UpdateHealthBar still hides it.
            _currentLifetime = _lifetimeHealthBar;

            // Bands: 0.7 and above is green with no fire, 0.3 up to 0.7 is yellow with the
            // light-damage counts, above 0 up to 0.3 is red with the heavy-damage counts, and 0 or
            // below is black with explosion and smoke.
            if (_currentPercentHp >= 0.7f)
            {
                if (DestroyState.isPlaying)
                {
                    DestroyState.Stop();
                }
                _healthBarColor = Color.green;
                // Particles are cleared and restarted only when a count actually changes, so
                // repeated updates in one band do not reset the fire.
                if (mainSmallFire.maxParticles != 0 || mainBigFire.maxParticles != 0)
                {
                    mainSmallFire.maxParticles = 0;
                    mainBigFire.maxParticles = 0;
                    ParticleUpdate();
                }
            }
            else if (_currentPercentHp < 0.7f && _currentPercentHp >= 0.3f)
            {
                if (DestroyState.isPlaying)
                {
                    DestroyState.Stop();
                }
                _healthBarColor = Color.yellow;
                // A new random material is picked on every update in this band, even when the
                // counts stay the same.
                SetRandomFireEffect();
                if (mainSmallFire.maxParticles != Utils.GameDataManager.Settings.Effect_LD_SmallFireCount ||
                    mainBigFire.maxParticles != Utils.GameDataManager.Settings.Effect_LD_BigFireCount)
                {
                    mainSmallFire.maxParticles = Utils.GameDataManager.Settings.Effect_LD_SmallFireCount;
                    mainBigFire.maxParticles = Utils.GameDataManager.Settings.Effect_LD_BigFireCount;
                    ParticleUpdate();
                }
            }
            else if (_currentPercentHp < 0.3f && _currentPercentHp > 0.0f)
            {
                if (DestroyState.isPlaying)
                {
                    DestroyState.Stop();
                }
                _healthBarColor = Color.red;
                SetRandomFireEffect();
                if (mainSmallFire.maxParticles != Utils.GameDataManager.Settings.Effect_HD_SmallFireCount ||
                    mainBigFire.maxParticles != Utils.GameDataManager.Settings.Effect_HD_BigFireCount)
                {
                    mainSmallFire.maxParticles = Utils.GameDataManager.Settings.Effect_HD_SmallFireCount;
                    mainBigFire.maxParticles = Utils.GameDataManager.Settings.Effect_HD_BigFireCount;
                    ParticleUpdate();
                }
            }
            else if (_currentPercentHp <= 0.0f)
            {
                // Smoke in DestroyState is stopped by the other bands, so regaining health above
                // zero ends the destroyed look.
                _healthBarColor = Color.black;
                mainSmallFire.maxParticles = 0;
                mainBigFire.maxParticles = 0;
                SmallFire.Clear();
                BigFire.Clear();
                SetRandomBoomEffect();
                SetRandomSmokeEffect();
                Boom.Play();
                DestroyState.Play();
            }
            UpdateHealthBar();
        }

        private void UpdateHealthBar()
        {
            // && binds tighter than ||: the bar is visible when the timer runs and health is below
            // full, or whenever it is shown indefinitely.
            HealthBar.SetActive(_currentLifetime > 0 && _currentPercentHp < 1f || _showHealthBarInfinitely);

            CurrentHealthImage.color = _healthBarColor;
            MaxHealthImage.color = new Color(_healthBarColor.r, _healthBarColor.g, _healthBarColor.b, 0.5f);

            // The bar is 10 units wide at full health; at 0.4 it scales to 4 and shifts left by
            // (10 − 4) / 100 = 0.06 local units.
            float newx = 10f * _currentPercentHp;

            CurrentHealthImage.transform.localScale = new Vector3(newx, CurrentHealthImage.transform.localScale.y, CurrentHealthImage.transform.localScale.z);

            float newPosition = 0f - (10f - newx);
            CurrentHealthImage.transform.localPosition = new Vector3(newPosition / 100, 0, 0);
        }

        private void ParticleUpdate()
        {
            SmallFire.Clear();
            SmallFire.Play();
            BigFire.Clear();
            BigFire.Play();
        }

        private void SetRandomSmokeEffect()
        {
            // Random.Range with int arguments excludes the upper bound, so any index in the array
            // can be chosen and none outside it.
            Material smoke = MainController.Instance.EffectContainer.Smoke[UnityEngine.Random.Range(0, MainController.Instance.EffectContainer.Smoke.Length)];
            DestroyState.GetComponent<ParticleSystemRenderer>().material = smoke;
        }

        private void SetRandomBoomEffect()
        {
            Material boom = MainController.Instance.EffectContainer.Boom[UnityEngine.Random.Range(0, MainController.Instance.EffectContainer.Boom.Length)];
            Boom.GetComponent<ParticleSystemRenderer>().material = boom;
        }

        private void SetRandomFireEffect()
        {
            Material smallFireMaterial = MainController.Instance.EffectContainer.SmallFire[UnityEngine.Random.Range(0, MainController.Instance.EffectContainer.SmallFire.Length)];
            Material BigFireMaterial = MainController.Instance.EffectContainer.BigFire[UnityEngine.Random.Range(0, MainController.Instance.EffectContainer.BigFire.Length)];

            SmallFire.GetComponent<ParticleSystemRenderer>().material = smallFireMaterial;
            BigFire.GetComponent<ParticleSystemRenderer>().material = BigFireMaterial;
        }
    }
}
