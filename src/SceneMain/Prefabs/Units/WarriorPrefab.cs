/*
 * Controls a defender warrior that belongs to a camp, using the states Idle, Walking,
 * DealingDamage and GoingHome. TargetCheck is the central decision step: it clears dead targets,
 * asks the camp for new ones, or sends the warrior home. Each state chooses whether A* searching
 * is active. Taking damage while not engaged makes the home camp retarget all its warriors to the
 * attacker. MyHomeCamp and Home must be set through HomeUpdate before Start runs.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using GameData;
using Pathfinding;
using SceneMain.Components;
using SceneMain.Helpers;
using UI;
using UnityEngine;
using Utils;

namespace SceneMain.Prefabs.Units
{
    public class WarriorPrefab : BaseUnitPrefab
    {
        public WarriorModel Model;
        private List<Point> _pathPoints;

        public AIPath AI_Path;
        public AIDestinationSetter AI_target;

        public CampPrefab MyHomeCamp;
        public Transform Home;

        public override void Init<T>(string code, T prefab2D)
        {
            Model = GameDataManager.Warriors[code];
            Init(Model, prefab2D as WarriorPrefab2D);
        }

        public void Start()
        {
            AI_Path.radius = Model.SearchRadius;
            AimComponent.OnDamageTaken += DamageTaunt;

            TargetCheck();
        }

        public void OnDisable()
        {
            AimComponent.OnDamageTaken -= DamageTaunt;
        }

        protected void DamageTaunt()
        {
            // A target without an AimComponent, such as Home, counts as not engaged, so the taunt
            // redirects the whole camp.
            if (AI_target.target == null || AI_target.target.GetComponent<AimComponent>() == false)
            {
                MyHomeCamp.CampWarriorsTargetUpdate(AimComponent.LastDamageTransform);
            }
        }

        public void Update()
        {
            AI_Path.maxSpeed = Model.Speed * MainController.Instance.GameSpeed;
            switch (CurrentUnitState)
            {
                case UnitState.Idle:
                    IdleState();

                    // An idle warrior within 1 unit of its camp stays put. Otherwise it walks
                    // back.
                    AI_Path.canSearch = false;
                    if (AI_target.target != null)
                    {
                        CurrentUnitState = UnitState.Walking;
                    }
                    else
                    {
                        if (Vector3.Distance(transform.position, MyHomeCamp.CampOrxDetector.transform.position) <= 1)
                        {
                            return;
                        }
                        BackToHome();
                    }

                    break;

                case UnitState.Walking:
                    AI_Path.canSearch = true;
                    ActionState();

                    TargetCheck();
                    break;

                case UnitState.DealingDamage:
                    ActionState();
                    TargetCheck();
                    break;

                case UnitState.GoingHome:
                    AI_Path.canSearch = true;
                    ActionState();

                    // Arriving within 0.5 units of Home clears the target and goes Idle, which is
                    // inside Idle's 1-unit tolerance. If the camp has assigned another target,
                    // that target is evaluated instead.
                    if (AI_target.target == Home)
                    {
                        if (Vector3.Distance(transform.position, Home.position) < 0.5f)
                        {
                            AI_target.target = null;
                            CurrentUnitState = UnitState.Idle;
                        }
                    }
                    else
                    {
                        TargetCheck();
                    }

                    break;
            }
        }

        public void FixedUpdate()
        {
            UpdateMirror();
        }

        protected override void DamageComponentOnOnAimLost()
        {
            UnitMirror.StopDealingDamage();
        }

        protected override void DamageComponentOnOnStartDealingDamage()
        {
            UnitMirror.StartDealingDamage();
        }

        public void HomeUpdate(CampPrefab camp)
        {
            MyHomeCamp = camp;
            Home = camp.CampOrxDetector.transform;

            BackToHome();
        }

        public void LevelUP(int Level)
        {
            // The replacement is the first warrior model found with the requested level. If none
            // exists, nothing happens.
            var unit = GameDataManager.Warriors.Values.Where(x => x.UnitLevel == Level).FirstOrDefault();
            if (unit != null)
            {
                var pos = transform.position;

                var newUnit = MainController.Instance.WarriorContainer.CreateAndInit(unit.Code, pos);

                PersonalityTransfer(newUnit);
            }
        }

        private void PersonalityTransfer(WarriorPrefab warrior)
        {
            warrior.HomeUpdate(MyHomeCamp);
            // The new warrior takes this one's camp slot before this one and its mirror are
            // hidden.
            MyHomeCamp.SwapWarrior(this, warrior);

            UnitMirror.ObjectActive(false);
            gameObject.SetActive(false);
        }

        public void BackToHome()
        {
            CurrentUnitState = UnitState.GoingHome;
            AI_target.target = Home;
        }

        private void TargetCheck()
        {
            // A target that has been deactivated is dropped before the state is decided.
            if (AI_target.target != null && AI_target.target.gameObject.activeSelf == false)
            {
                AI_target.target = null;
            }

            if (AI_target.target == null)
            {
                // With no target, the camp is asked to assign new targets if the defenders AI
                // reports any. Otherwise the warrior heads home.
                if (MainController.Instance.DefendersAI.TargetsCheck(MyHomeCamp))
                {
                    MyHomeCamp.TargetUpdate();
                }
                else
                {
                    CurrentUnitState = UnitState.GoingHome;
                    AI_target.target = Home;
                }
            }
            else
            {
                // Within DamageDistance, a target that can be damaged starts the attack. A target
                // without an AimComponent, such as Home, keeps the warrior going home.
                if (Vector3.Distance(transform.position, AI_target.target.position) < Model.DamageDistance)
                {
                    if (AI_target.target.GetComponent<AimComponent>())
                    {
                        CurrentUnitState = UnitState.DealingDamage;
                    }
                    else
                    {
                        CurrentUnitState = UnitState.GoingHome;
                    }
                }
                else
                {
                    CurrentUnitState = UnitState.Walking;
                }
            }
        }
    }
}
