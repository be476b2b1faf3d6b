/*
 * Switches a destructible building's look between alive, destroyed and under-construction views by
 * turning child containers on and off, and fades its night lights in and out. UpdateView, from the
 * base class, calls StateUpdate, which maps the building's current state to one of three view
 * methods. Each frame Update runs NightStateCheck unless world time is mid-change. The light fades
 * run as coroutines that share the _lights table of original alphas. Selecting and deselecting
 * open and close the building info window.
 */
using Core;
using Core.Enums;
using Core.Extensions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace SceneMain.Prefabs
{
    public class BaseDestructibleBuildingPrefab : BaseBuildingPrefab
    {
        public GameObject AliveContainer;
        public GameObject DestroyedContainer;
        public GameObject NightContainer;
        public GameObject InConstructionContainer;

        /// <summary>
        /// Maps each night sprite to its authored alpha, captured once in Init; LightsOn fades each
        /// sprite back up to this stored value, so the table must be filled before any alpha is
        /// changed.
        /// </summary>
        Dictionary<SpriteRenderer, float> _lights = new Dictionary<SpriteRenderer, float>();

        public override void Init(Tile tile, IBuilding building, string prefabName)
        {
            if (this.DamageView == null)
            {
                UnityEngine.Debug.LogError($"Prefab \"{PrefabName}\" has no DamageView! Please add DamageStatePrefab.");
            }

            base.Init(tile, building, prefabName);

            // The Count check stops a repeated Init from adding the same renderers twice, which
            // Dictionary.Add would reject with an exception; inactive children are included so
            // lights hidden by day are still found.
            if (_lights.Count == 0 && NightContainer != null)
            {
                var renderers = NightContainer.GetComponentsInChildren<SpriteRenderer>(true);

                foreach (var item in renderers)
                {
                    _lights.Add(item, item.color.a);
                }
            }
        }

        public override void Update()
        {
            base.Update();

            // While world time is changing the lights are left as they are, and they are checked
            // again once the change ends.
            if (TimeController.WorldTimeState != WorldTimeState.isСhanging)
            {
                NightStateCheck();
            }
        }

        protected override void OnStateChange(BuildingState currentState)
        {
            base.OnStateChange(currentState);

            if (currentState == BuildingState.Alive)
            {
                if (Wall != null)
                {
                    Wall.Restore();
                }
                else
                {
                    UnityEngine.Debug.Log($"Prefab \"{PrefabName}\" has no Wall! " + Tile.TileModel.Code + ".");
                }
            }
        }

        protected override void OnSelect()
        {
            base.OnSelect();
            MainController.Instance.WindowController.ShowBuildingInfoWindow(this);
        }

        protected override void OnDeselect()
        {
            Deselect();
            MainController.Instance.WindowController.HideBuildingInfoWindow();
        }

        public void Restore()
        {
            if (!Building.IsAlive())
            {
                UnityEngine.Debug.LogWarning($"Restore {gameObject.name} - {Building.Model.HouseCode}");
                Building.Restore();
            }
        }

        protected override void UpdateView()
        {
            base.UpdateView();
            StateUpdate();
        }

        public void StateUpdate()
        {
            // Draft shares the alive view and InConstructionDestroyed shares the destroyed view;
            // any other state leaves the containers as they were.
            switch (Building.CurrentState)
            {
                case BuildingState.Draft:
                case BuildingState.Alive:
                    AliveState();
                    break;
                case BuildingState.Destroyed:
                case BuildingState.InConstructionDestroyed:
                    DestroyState();
                    break;
                case BuildingState.InConstruction:
                    InConstructionState();
                    break;
            }
        }

        public void InConstructionState()
        {
            // Without a dedicated construction container, the alive view is shown and its
            // selectable images are tinted to mark the work as unfinished.
            if (InConstructionContainer != null)
            {
                ContainerEnabled(AliveContainer, false);
                ContainerEnabled(DestroyedContainer, false);
                ContainerEnabled(InConstructionContainer, true);
            }
            else
            {
                AliveState();
                InConstructionColoring(Constants.Colours.UnfinishedCastle);
            }
        }

        public void NightStateCheck()
        {
            if (NightContainer != null)
            {
                // Lights start only at night for an alive building whose container is still off,
                // so a fade is not restarted every frame; in any other case an active container
                // fades out.
                if (TimeController.WorldTimeState == WorldTimeState.Night && Building.CurrentState == BuildingState.Alive)
                {
                    if (!NightContainer.activeSelf)
                    {
                        LightsOn(GameDataManager.Settings.ToNightAlphaChangeTimeSec);
                    }
                }
                else if (NightContainer.activeSelf)
                {
                    LightsOff(GameDataManager.Settings.ToDayAlphaChangeTimeSec);
                }
            }
        }

        public void LightsOn(float time)
        {
            // Alphas are zeroed before the container becomes visible, so the lights do not flash
            // at full brightness for a frame before the fade begins.
            foreach (var item in _lights)
            {
                var color = item.Key.color;

                color.a = 0;

                item.Key.color = color;
            }

            NightContainer.SetActive(true);

            foreach (var item in _lights)
            {
                StartCoroutine(ChangeAlpha(item.Value, item.Key, time));
            }
        }

        public void LightsOff(float time)
        {
            StartCoroutine(LightsOffDelay(time));
        }

        public void AliveState()
        {
            InConstructionColoring(Color.white);
            ContainerEnabled(AliveContainer, true);
            // Runs after the alive container is shown so the night lights match the current time
            // straight away; the destroyed view instead switches the night container off with no
            // fade.
            NightStateCheck();
            ContainerEnabled(DestroyedContainer, false);
            ContainerEnabled(InConstructionContainer, false);
        }

        public void DestroyState()
        {
            InConstructionColoring(Color.white);
            ContainerEnabled(AliveContainer, false);
            ContainerEnabled(DestroyedContainer, true);
            ContainerEnabled(NightContainer, false);
            ContainerEnabled(InConstructionContainer, false);
        }

        private void InConstructionColoring(Color color)
        {
            foreach (var item in SelectableImages)
            {
                item.Image.color = color;
            }
        }

        private void ContainerEnabled(GameObject container, bool active)
        {
            if (container != null)
            {
                container.SetActive(active);
            }
        }

        private IEnumerator LightsOffDelay(float time)
        {
            foreach (var item in _lights)
            {
                StartCoroutine(ChangeAlpha(0, item.Key, time));
            }

            // Each fade runs in its own coroutine, and the container is hidden once the fade time
            // has passed.
            yield return new WaitForSeconds(time);

            NightContainer.SetActive(false);
        }

        private IEnumerator ChangeAlpha(float alpha, SpriteRenderer renderer, float time = 1f)
        {
            var currentColor = renderer.color;

            // currentTime counts down from time to zero, so currentTime / time falls from 1 to 0
            // and SmoothStep moves from startAlpha to the target; with time 2 and startAlpha 0.8
            // fading to 0, after 1 second the ratio is 0.5 and the alpha is 0.4.
            float currentTime = time;

            float startAlpha = currentColor.a;

            var alphaNoise = renderer.gameObject.GetComponent<ScpriteRendererAlphaNoiseGenerator>();

            // The noise component is paused for the duration of the fade and enabled again
            // afterwards.
            if (alphaNoise != null)
            {
                alphaNoise.enabled = false;
            }

            while (currentTime > 0)
            {
                // The countdown is scaled by GameSpeed, so a faster game shortens the fade.
                currentTime -= Time.deltaTime * MainController.Instance.GameSpeed;
                currentColor.a = Mathf.SmoothStep(alpha, startAlpha, currentTime / time);

                renderer.color = currentColor;

                yield return new WaitForSeconds(Time.deltaTime * MainController.Instance.GameSpeed);
            }

            if (alphaNoise != null)
            {
                alphaNoise.enabled = true;
            }
        }
    }
}
