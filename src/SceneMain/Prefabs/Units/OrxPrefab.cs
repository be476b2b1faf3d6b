/*
 * Controls an orc on the 3D pathfinding layer while its 2D mirror shows it. The orc targets the
 * highest-priority active building in range and otherwise heads to a default wave target chosen at
 * Init. It only requests a new path when the chosen target changes. Some orcs take an alternative
 * path, decided at random once in Init. Each physics step also varies the orc's speed slightly and
 * passes the same variation to the mirror's animation speed.
 */
using System.Linq;
using Core;
using Core.Enums;
using GameData;
using Pathfinding;
using SceneMain.Components;
using SceneMain.Helpers;
using UI;
using UI.Helpers;
using UI.Messengers;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

namespace SceneMain.Prefabs.Units
{
    public class OrxPrefab : BaseUnitPrefab, IAutoConfirmable
    {
        private float _timeToNextSpeedChange;
        private float _currentSpeed;
        private float _speedChangeInterval;
        private Transform _defaultTarget;
        public AIPath AiPath;
        public Seeker AiSeeker;
        public AlternativePath AlternativePath;
        public OrxModel Model;
        protected float CurrentTimeFindTarget;
        public AimComponent LastTarget;

        public override void Init<T>(string code, T prefab2D)
        {
            Model = GameDataManager.Orxes[code];
            Init(Model, prefab2D as OrxPrefab2D);
            LastTarget = null;
            AlternativePathInit(GameDataManager.Settings.OrxAlternativePathChanceProcent);
            // Each orc gets its own interval between speed changes, in the range 0 to 10 seconds
            // of game time.
            _speedChangeInterval = Random.value * 10;

            if (Model.OrxSize > 1)
            {
                gameObject.transform.localScale *= Model.OrxSize;
            }

            // The default target is computed once, from the spawn position.
            _defaultTarget = MainController.Instance.AstarOrxController.GetDefaultWaveTarget(transform.position.ConvertMapToPoint());
        }

        public void Start()
        {
            GetPath();
        }

        public void Update()
        {
            Action();
        }

        public virtual void Action()
        {
            switch (CurrentUnitState)
            {
                case UnitState.Idle:
                    UpdateTarget();
                    CurrentUnitState = UnitState.Walking;
                    break;

                case UnitState.Walking:
                    break;
            }

            // While there is no target, the search repeats every OrxTargetSearchRateSec of game
            // time. A target that has been deactivated triggers a new search at once.
            if (Target == null)
            {
                if (CurrentTimeFindTarget < 0)
                {
                    UpdateTarget();
                    CurrentTimeFindTarget = GameDataManager.Settings.OrxTargetSearchRateSec;
                }
                else
                {
                    CurrentTimeFindTarget -= Time.deltaTime * MainController.Instance.GameSpeed;
                }
            }
            else
            {
                if (!Target.gameObject.activeSelf)
                {
                    UpdateTarget();
                }
            }
        }

        public void FixedUpdate()
        {
            UpdateMirror();
        }

        public void PathConvertToAlternative(Path p)
        {
            AlternativePath.Apply(p);

            AiSeeker.RunModifiers(Seeker.ModifierPass.PostProcess, p);
        }

        private void AlternativePathInit(float chance)
        {
            if (Random.Range(0f, 100f) < chance)
            {
                AlternativePath.enabled = true;
            }
        }

        public virtual void UpdateTarget()
        {
            if (!gameObject.activeSelf)
                return;

            // These are the half-extents of the overlap box, so the search covers 2×SearchRadius
            // on each horizontal axis.
            var enemySize = new Vector3(Model.SearchRadius, 1f, Model.SearchRadius);

            // select enemies, all listeners with game object active and highest priority
            var enemies = Physics.OverlapBox(transform.position, enemySize, Quaternion.identity, LayerMask.GetMask("3D Buidings"))
                .Select(x => x.transform.GetComponent<AimComponent>())
                .Where(x => x != null)
                .Where(x => x.gameObject.activeSelf)
                .OrderByDescending(x => x.Priority)
                .ThenBy(x => Vector3.Distance(transform.position, x.transform.position));

            Target = enemies.FirstOrDefault();

            // Building a path is costly, so one is only requested when the selected target differs
            // from the previous one.
            if (Target != null && Target.gameObject.activeSelf == false)
                Target = null;

            if (Target != LastTarget)
            {
                LastTarget = Target;
                GetPath();
            }
        }

        public void GetPath()
        {
            // If no building is in range, the orc heads for the default wave target.
            var target = (Target != null) ? Target.transform.position : _defaultTarget.position;

            if (AlternativePath.enabled == false)
            {
                AiSeeker.StartPath(transform.position, target);
                return;
            }

            // The callback reshapes the finished path through AlternativePath and then reruns the
            // seeker's post-process modifiers on the altered path.
            AiSeeker.StartPath(transform.position, target, PathConvertToAlternative);
        }

        protected override void UpdateMirror()
        {
            // Speed is updated before the base class syncs the mirror, so the mirror sees the
            // current freeze state.
            OnMove();
            base.UpdateMirror();
        }

        private void OnMove()
        {
            if (CurrentUnitState != UnitState.DealingDamage)
            {
                UnitMirror.Freeze(false);
                // Both the timer and the current speed start at zero, so the first call picks a
                // speed immediately.
                if (_timeToNextSpeedChange > 0)
                {
                    _timeToNextSpeedChange -= Time.deltaTime * MainController.Instance.GameSpeed;
                }
                else
                {
                    // The modifier lies between -0.05 and 0.05. With a model speed of 2 and a
                    // modifier of 0.05, the speed becomes 2.1.
                    var speedModificator = (Random.value - 0.5f) * 0.1f;
                    ((OrxPrefab2D)UnitMirror).SetSpeedModificator(speedModificator);

                    _currentSpeed = Model.Speed + (speedModificator * Model.Speed);

                    _timeToNextSpeedChange = _speedChangeInterval;
                }

                // Movement speed is rescaled by game speed on every step, so a game speed of zero
                // stops the orc.
                AiPath.maxSpeed = _currentSpeed * MainController.Instance.GameSpeed;
            }
            else
            {
                // stop flipping
                UnitMirror.Freeze(true);
                AiPath.maxSpeed = 0;
            }
        }

        private void OnDrawGizmos()
        {
            if (Target != null)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(transform.position, Target.transform.position);
            }
        }

        #region IAutoConfirmable

        int IAutoConfirmable.GetInstanceID()
        {
            return base.GetInstanceID();
        }

        /// <summary>
        /// Playing a card on this orc spawns the card's unit code, SpawnUnitCount times, around the
        /// orc's map point. It then adds the spawned units to the orc list, consumes the card, and
        /// always reports success.
        /// </summary>
        public bool TryAutoConfirm(CardModel card)
        {
            var wave = new System.Collections.Generic.Dictionary<string, int> { { card.SpawnUnitCode, card.SpawnUnitCount } };
            MainController.Instance.OrxController.Items.AddRange(SpiralSpawner.Spawn(MainController.Instance.OrxContainer, wave, transform.position.ConvertMapToPoint()));
            MainController.Instance.PlayCard();
            return true;
        }

        /// <summary>
        /// Drag selection is not supported for orcs and always throws.
        /// </summary>
        public IAutoConfirmable TrySelectOnDrag(CardModel card)
        {
            throw new System.NotSupportedException();
        }

        #endregion IAutoConfirmable
    }
}
