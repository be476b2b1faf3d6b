// Part of the stand-in Unity player: what the scene and prefab files would hold. Each builder only says which objects
// carry which of the game's scripts and links the references between them; it holds no game logic.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LocalizationData;
using SceneLobby;
using SceneMain;
using SceneSettings;
using SceneSettings.Prefabs;
using SceneTutorial;
using SelectMenu;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Utils.UtilComponents;

namespace Player
{
    /// <summary>
    /// Builds each scene's objects in code. Each builder creates objects with Obj, sets the fields
    /// it wires by hand, and then calls Link to fill the remaining game-script references among the
    /// objects made since the last Link.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Holds every object Obj has made since the last Link. Link reads the list and then clears
        /// it, so each scene links only its own objects.
        /// </summary>
        static readonly List<GameObject> Built = new List<GameObject>();

        /// <summary>How far apart the level select's stages stand on the y axis.</summary>
        const float StageSpacing = 3;

        /// <summary>
        /// Scene builders are keyed by index and name, and prefab builders by resource path.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene(0, "Main", BuildMain);
            Engine.RegisterScene(1, "Lobby", BuildLobby);
            Engine.RegisterScene(2, "Generator", GeneratorScene.Build);
            Engine.RegisterPrefab("_scenes/settings/LanguageButton", () => Obj("LanguageButton", null, typeof(LanguageButton)));
            BattleScene.RegisterPrefabs();
            BattleExtras.RegisterPrefabs();
        }

        /// <summary>
        /// The controller's screen fields are set here by hand because they are GameObjects, and
        /// Link fills only Component fields. Each screen starts inactive.
        /// </summary>
        static void BuildMain()
        {
            Obj("Data", null, typeof(GameDataManager), typeof(LocalizationDataManager));
            var state = Obj("SceneState", null, typeof(SceneStateController), typeof(InputController), typeof(ShowPlayerData)).transform;
            var controller = state.GetComponent<SceneStateController>();
            Obj("FadeScreen", state, typeof(Image), typeof(FadeScreen), typeof(SceneFadeComponent));
            Obj("Debug", state, typeof(ShowFps), typeof(QualityTest));
            controller.BackgroundAudio = Obj("BackgroundAudio", state, typeof(AudioSource));
            controller.CanvasCamera = Obj("CanvasCamera", state, typeof(Camera)).GetComponent<Camera>();
            // The tutorial's buttons call its own handlers, and Skip and Close share
            // Close_onClick.
            var tutorial = Screen("Tutorial", state, typeof(TutorialController)).GetComponent<TutorialController>();
            tutorial.NextButton = BattleScene.Button("NextButton", tutorial.transform, tutorial.Next_onClick).gameObject;
            tutorial.SkipButton = BattleScene.Button("SkipButton", tutorial.transform, tutorial.Close_onClick).gameObject;
            tutorial.CloseButton = BattleScene.Button("CloseButton", tutorial.transform, tutorial.Close_onClick).gameObject;

            controller.Logo = Screen("Logo", state, typeof(CanvasGroup), typeof(FadeInFromStartComponent));
            var logoFade = controller.Logo.GetComponent<FadeInFromStartComponent>();
            logoFade.TimeFromStartSec = 0.2f;
            logoFade.LerpTimeSec = 0.5f;
            controller.Menu = Screen("Menu", state, typeof(ButtonEvents), typeof(CanvasGroup), typeof(FadeInComponent));
            controller.Menu.GetComponent<FadeInComponent>().LerpTimeSec = 0.5f;
            // Label adds a Text to each entry. Settings and Exit take their text from localization
            // keys.
            Label("NewGame", controller.Menu.transform, typeof(StartButtonText), typeof(AudioBtnEvents));
            Obj("Clouds", controller.Menu.transform, typeof(SpriteRenderer), typeof(HorizontalRotateComponent));
            Label("Settings", controller.Menu.transform, typeof(TextLocalizationComponent)).GetComponent<TextLocalizationComponent>().LocalizationKey = "Settings";
            Label("Exit", controller.Menu.transform, typeof(TextLocalizationComponent)).GetComponent<TextLocalizationComponent>().LocalizationKey = "Exit";

            controller.Select = Screen("Select", state, typeof(LevelSelector), typeof(SelectMenuController));
            BuildLevelSelect(controller.Select.GetComponent<LevelSelector>());

            controller.FractionMenu = Screen("FractionMenu", state, typeof(FractionMenu));
            var fractions = controller.FractionMenu.GetComponent<FractionMenu>();
            // Makes three fraction slots, each a holder Fraction{i} with a Fraction{i}Button
            // child, for example Fraction2/Fraction2Button. ToArray creates them once here,
            // because the lazy Select would build new objects on every enumeration.
            fractions.FractionButtons = Enumerable.Range(0, 3)
                .Select(i => Obj("Fraction" + i + "Button", Obj("Fraction" + i, controller.FractionMenu.transform).transform, typeof(Button)).GetComponent<Button>())
                .ToArray();
            foreach (var button in fractions.FractionButtons)
                button.onClick.AddListener(() => fractions.OnClickFractionBtn(button.gameObject));

            controller.Settings = Screen("Settings", state, typeof(OptionsController), typeof(SettingsController));
            var options = controller.Settings.GetComponent<OptionsController>();
            options.LanguageSelector = Obj("LanguageSelector", options.transform, typeof(Dropdown)).GetComponent<Dropdown>();
            // The dropdown hands the chosen option index to LanguagePreSaveUpdate whenever the
            // choice changes.
            options.LanguageSelector.onValueChanged.AddListener(options.LanguagePreSaveUpdate);
            controller.Main = Screen("Main", state);
            // The battle objects sit under the inactive Main screen, so they are inactive in the
            // hierarchy until it is shown.
            BattleScene.Build(controller.Main.transform);
            BattleExtras.Build(controller.Main.transform);
            // Link has to run last, because it sees only the objects built before it.
            Link();
        }

        /// <summary>
        /// One stage of mission slots per campaign stage, with a slot for every place the campaigns name.
        /// </summary>
        static void BuildLevelSelect(LevelSelector selector)
        {
            // The MainCamera tag lets Camera.main find this camera. At z -10 it looks toward the
            // slots at z 0.
            var camera = Obj("SelectCamera", selector.transform, typeof(Camera), typeof(CameraSelectMenu));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            selector._Camera = camera.GetComponent<Camera>();
            // Groups stages by their index within their campaign, so stage i of every campaign
            // shares one row. Each Places string is a comma list parsed to ints.
            var stages = YamlLoader.LoadAll<GameData.GameDataModel>("GameData").Campaigns.SelectMany(c => c.Stages.Select((s, i) => (Index: i, Places: s.Places.Split(',').Select(int.Parse))))
                .GroupBy(s => s.Index).OrderBy(g => g.Key).ToList();
            selector.Stage = stages.Select(stage =>
            {
                // A row gets a slot for every number from 0 to its highest place, named or not.
                // For example, places {0,2} in one campaign and {3} in another give four slots.
                var slots = Enumerable.Range(0, stage.SelectMany(s => s.Places).Max() + 1).Select(place =>
                {
                    var slot = Obj($"Mission{stage.Key}_{place}", selector.transform, typeof(MissionCase), typeof(BoxCollider));
                    // Slots stand 2 units apart on x and StageSpacing apart on y, so Mission1_2
                    // stands at (4, 3, 0).
                    slot.transform.position = new Vector3(place * 2, stage.Key * StageSpacing, 0);
                    return slot.GetComponent<MissionCase>();
                }).ToArray();
                return new MissionMapStage(slots) { Corruption = Obj($"Corruption{stage.Key}", selector.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>() };
            }).ToArray();
            // The camera pans over the stages, a unit beyond the first and the last.
            var pan = camera.GetComponent<CameraSelectMenu>();
            pan.Speed = 5;
            pan.ScrollSpeed = 10;
            pan.MinVerticalPosition = -1;
            // With three rows the top row is at y 6, so the camera ranges from -1 to 7.
            pan.MaxVerticalPosition = (stages.Count - 1) * StageSpacing + 1;
        }

        /// <summary>
        /// Builds the lobby with its own Data object, then the controller, its window and scenery,
        /// and links them.
        /// </summary>
        static void BuildLobby()
        {
            Obj("Data", null, typeof(GameDataManager), typeof(LocalizationDataManager));
            var lobby = Obj("Lobby", null, typeof(LobbyController)).GetComponent<LobbyController>();
            lobby.MissionSelectWindow = Screen("MissionSelectWindow", lobby.transform);
            // Hills is the lobby's one left-moving object and Forest its one right-moving object.
            lobby.ObjectsGoesLeft = new[] { Obj("Hills", lobby.transform, typeof(Animator), typeof(AnimatorRandomStart)).transform };
            lobby.ObjectsGoesRight = new[] { Obj("Forest", lobby.transform, typeof(Animator), typeof(AnimatorRandomStart)).transform };
            var title = Obj("Title", lobby.transform, typeof(Image), typeof(ImageColorLerpComponent)).GetComponent<ImageColorLerpComponent>();
            title.LerpTimeSec = 1;
            // The title lerps from transparent black and the sky from opaque black, each over
            // LerpTimeSec 1.
            title.StartColor = new Color(0, 0, 0, 0);
            var sky = Obj("Sky", lobby.transform, typeof(SpriteRenderer), typeof(ColorLerpComponent)).GetComponent<ColorLerpComponent>();
            sky.LerpTimeSec = 1;
            sky.StartColor = Color.black;
            Link();
        }

        /// <summary>
        /// The object is deactivated after its scripts are added, so it and its children stay
        /// hidden until something activates it.
        /// </summary>
        static GameObject Screen(string name, Transform parent, params Type[] scripts)
        {
            var screen = Obj(name, parent, scripts);
            screen.SetActive(false);
            return screen;
        }

        /// <summary>
        /// Text is added first, so it is already on the object when the given scripts are added.
        /// </summary>
        static GameObject Label(string name, Transform parent, params Type[] scripts)
        {
            return Obj(name, parent, new[] { typeof(Text) }.Concat(scripts).ToArray());
        }

        /// <summary>
        /// Creates a named object, parents it (null leaves it at the root), adds the scripts in the
        /// given order and records it for the next Link.
        /// </summary>
        public static GameObject Obj(string name, Transform parent, params Type[] scripts)
        {
            var go = new GameObject(name);
            Built.Add(go);
            // Passing false keeps the local transform, so positions set later are relative to the
            // parent.
            go.transform.SetParent(parent, false);
            foreach (var script in scripts)
                go.AddComponent(script);
            return go;
        }

        /// <summary>
        /// The references a scene file holds between the game's scripts: an unset field of a game script type gets
        /// the scene's one object of that type.
        /// </summary>
        public static void Link()
        {
            // Game scripts are those in the assembly that defines MainController.
            var game = typeof(MainController).Assembly;
            var scripts = Built.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
            // Built is emptied, so the next scene starts with a fresh set.
            Built.Clear();
            foreach (var script in scripts.Where(s => s.GetType().Assembly == game))
            {
                foreach (var field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // A field is filled only if its type is a game Component, it is still null
                    // under Unity's comparison, and it is public or marked SerializeField. Fields
                    // the builders already set are kept.
                    if (field.FieldType.Assembly != game || !typeof(Component).IsAssignableFrom(field.FieldType) || field.GetValue(script) as UnityEngine.Object != null
                        || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        continue;
                    // Candidates come from every built script. With no match or several matches
                    // the field stays null; a MissionCase field would, since each level-select row
                    // makes many.
                    var candidates = scripts.Where(field.FieldType.IsInstanceOfType).ToList();
                    if (candidates.Count == 1)
                        field.SetValue(script, candidates[0]);
                }
            }
        }
    }
}
