/*
 * Switches the game between its UI states (logo, menu, level select, fraction menu, settings and
 * main) by turning one root object per state on and the rest off, and exposes itself through a
 * static Instance for other controllers. The start state is kept in a static field, so it survives
 * a reload of scene 0. Other code picks that state with the StartFrom...OnReload methods and then
 * reloads, and Awake applies it at once without a fade. When the start state is the logo, Start
 * fades in and waits for a configured delay or a click, then makes a faded change to the menu.
 * Later changes go through ChangeScene, which wraps the switch in a fade-out and a fade-in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameData;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using Enums = Core.Enums;

namespace SceneMain
{
    public class SceneStateController : MonoBehaviour
    {
        private bool _isInstanceSet;
        public GameObject Menu;
        public GameObject Select;
        public GameObject Main;
        public GameObject FractionMenu;
        public GameObject Settings;
        public GameObject Logo;

        public SceneTutorial.TutorialController Tutorial;

        /// <summary>
        /// Built lazily on the first read from the inspector fields, so it uses the references as
        /// they stand at that moment. Once filled it is not rebuilt, and each state maps to one
        /// root object.
        /// </summary>
        public Dictionary<Enums.SceneState, GameObject> Scenes
        {
            get
            {
                if (!_scenes.Any())
                {
                    _scenes.Add(Enums.SceneState.Menu, Menu);
                    _scenes.Add(Enums.SceneState.SelectLevel, Select);
                    _scenes.Add(Enums.SceneState.Main, Main);
                    _scenes.Add(Enums.SceneState.FractionMenu, FractionMenu);
                    _scenes.Add(Enums.SceneState.Settings, Settings);
                    _scenes.Add(Enums.SceneState.Logo, Logo);
                }
                return _scenes;
            }
        }

        public static SceneStateController Instance { get; private set; }
        public Transform Container;
        public Enums.SceneState CurrentScene { get; private set; }

        private readonly Dictionary<Enums.SceneState, GameObject> _scenes = new Dictionary<Enums.SceneState, GameObject>();
        public GameObject BackgroundAudio;
        public Camera CanvasCamera;
        public LevelSelector LevelSelector;
        private bool _closeLogoClicked;
        /// <summary>
        /// Toggles the settings panel. Only in the main state does opening it also freeze the game,
        /// lock the camera and block selection, and closing undoes all three; GlobalPlayGame then
        /// restores the speed the player last chose.
        /// </summary>
        public void ShowHideSettings()
        {
            Settings.SetActive(!Settings.activeSelf);
            if (CurrentScene == Enums.SceneState.Main)
            {
                if (Settings.activeSelf)
                {
                    TimeController.GlobalStopGame();
                    MainController.Instance.Camera2DController.LockPosition();
                    MainController.Instance.IsSelectionBlocked = true;
                }
                else
                {
                    TimeController.GlobalPlayGame();
                    MainController.Instance.Camera2DController.UnlockPosition();
                    MainController.Instance.IsSelectionBlocked = false;
                }
            }
        }

        public void Awake()
        {
            if (!_isInstanceSet)
            {
                Instance = this;
                _isInstanceSet = true;
            }
            // Applied directly with no fade, so the first frame already shows the start state.
            ChangeState(_startScene);
        }

        public void Start()
        {
            // Only a fresh launch starts at the logo; a reload sets another start state, so the
            // logo timer is not started then.
            if (_startScene == Enums.SceneState.Logo)
            {
                FadeScreen.Fade(false);
                StartCoroutine(HideLogo());
            }
        }
        public static void StartFromMenuOnReload()
        {
            _startScene = Enums.SceneState.Menu;
        }
        public static void StartFromSelectLevelOnReload()
        {
            _startScene = Enums.SceneState.SelectLevel;
        }

        public static void StartFromMainOnReload()
        {
            _startScene = Enums.SceneState.Main;
        }

        /// <summary>
        /// Static, so it keeps its value across SceneManager reloads; it starts as Logo for the
        /// first launch.
        /// </summary>
        private static Enums.SceneState _startScene = Enums.SceneState.Logo;
        

        public void ChangeScene(Enums.SceneState scene)
        {
            StartCoroutine(ChangeSceneInner(scene));
        }

        /// <summary>
        /// The flag lets only the first of this click and the HideLogo timeout trigger the move to
        /// the menu.
        /// </summary>
        public void CloseLogo_Click()
        {
            Debug.LogWarning("CloseLogo_Click");
            if (!_closeLogoClicked)
            {
                _closeLogoClicked = true;
                GoFromLogoToMenu();
            }
        }

        /// <summary>
        /// Background audio plays in every state except main, and the canvas camera is on only for
        /// menu, settings, fraction menu and logo. For example, SelectLevel turns the camera off
        /// but keeps the audio.
        /// </summary>
        private void ChangeState(Enums.SceneState state)
        {
            ActivateScene(state);
            BackgroundAudio.SetActive(state != Enums.SceneState.Main);
            CanvasCamera.gameObject.SetActive(state == Enums.SceneState.Menu || state == Enums.SceneState.Settings || state == Enums.SceneState.FractionMenu || state == Enums.SceneState.Logo);
        }

        /// <summary>
        /// Turns on the matching root and turns off every other one. A state with no entry throws,
        /// except Settings, which is simply switched on.
        /// </summary>
        private void ActivateScene(Enums.SceneState sceneState)
        {
            CurrentScene = sceneState;
            var isFindScene = false;
            foreach (var scene in Scenes)
            {
                if (scene.Key == sceneState)
                {
                    scene.Value.SetActive(true);
                    isFindScene = true;
                }
                else
                {
                    scene.Value.SetActive(false);
                }
            }
            if(!isFindScene)
                if (sceneState == Enums.SceneState.Settings)
                {
                    Settings.gameObject.SetActive(true);
                }
                else
                    throw new ArgumentOutOfRangeException($"Can't load scene {sceneState}");
        }

        private IEnumerator HideLogo()
        {
            yield return new WaitForSeconds(GameDataManager.Settings.LogoViewDelaySec);
            if (!_closeLogoClicked) {
                GoFromLogoToMenu();
            }
        }

        private void GoFromLogoToMenu()
        {
            if (_startScene == Enums.SceneState.Logo) {
                ChangeScene(Enums.SceneState.Menu);
            }
        }
        /// <summary>
        /// Starts the fade cover, waits half a second, swaps the state behind it, waits again and
        /// then fades back. Each wait is a WaitForSeconds, so it follows Time.timeScale.
        /// </summary>
        private IEnumerator ChangeSceneInner(Enums.SceneState scene)
        {
            FadeScreen.Fade(true);
            yield return new WaitForSeconds(0.5f);
            ChangeState(scene);
            yield return new WaitForSeconds(0.5f);
            FadeScreen.Fade(false);
        }
    }
}
