// Part of the stand-in Unity player: what scene 0's battle screen (the Main root) and its prefabs would hold.
using System;
using System.Linq;
using Core.Enums;
using Pathfinding;
using SceneMain;
using SceneMain.Components;
using SceneMain.Containers;
using SceneMain.Containers.Buildings;
using SceneMain.Prefabs;
using SceneMain.Prefabs.Ui;
using SceneMain.Prefabs.Units;
using SceneMain.Windows;
using UnityEngine;
using UnityEngine.UI;
using Utils.Camera;
using Utils.UtilComponents;
using Effects;

namespace Player
{
    /// <summary>
    /// RegisterPrefabs records a factory under each prefab name, and Build creates the battle
    /// root's controllers, UI and windows and hands them prefabs fetched with Resources.Load under
    /// those same names.
    /// </summary>
    public static class BattleScene
    {
        /// <summary>
        /// One name is shared by the GridGraph added to AstarPath and the AstarOrxController, so
        /// both are given the same string.
        /// </summary>
        const string OrxGraphName = "OrxGraph";
        /// <summary>
        /// Seconds passed with each unit's "Die" end event.
        /// </summary>
        const float DeathClipSec = 1f;

        public static void RegisterPrefabs()
        {
            // A tile has a Body child on the "2D Tile Body" layer and three sets of four side
            // sprites, one set per kind of side.
            Engine.RegisterPrefab("TilePrefab", () =>
            {
                var tile = Prefab("TilePrefab", typeof(TilePrefab));
                var script = tile.GetComponent<TilePrefab>();
                script.Body = Child("Body", tile, "2D Tile Body");
                script.SuitableCastleSides = Sides("CastleSide", tile);
                script.SuitableRoadSides = Sides("RoadSide", tile);
                script.SuitableFieldSides = Sides("FieldSide", tile);
                return tile;
            });
            Engine.RegisterPrefab("HandCardPrefab", () =>
            {
                var card = Prefab("HandCardPrefab", typeof(HandCardPrefab), typeof(Animator), typeof(SceneMain.UI.Hand.CurveFly));
                // The "Exhaust" clip ends by hiding the card.
                card.GetComponent<Animator>().EndEvents["Exhaust"] = ("Deactivate", 1f);
                // The inner card is built by the same Card helper as the standalone "CardPrefab",
                // but parented to the hand card.
                card.GetComponent<HandCardPrefab>().CardPrefab = Card("CardPrefab", card.transform).GetComponent<CardPrefab>();
                card.GetComponent<HandCardPrefab>().RectTransform = (RectTransform)card.transform;
                card.GetComponent<HandCardPrefab>().CurveFly = card.GetComponent<SceneMain.UI.Hand.CurveFly>();
                return card;
            });
            Engine.RegisterPrefab("CardPrefab", () => Card("CardPrefab", null));
            // Both building kinds get their "Image" child through the link callback, which runs
            // before Building adds the damage view.
            Engine.RegisterPrefab("BuildingPrefab", () => Building<BuildingPrefab>("BuildingPrefab", p => p.Image = Image(p)));
            Engine.RegisterPrefab("CastlePart2DPrefab", () => Building<CastlePart2DPrefab>("CastlePart2DPrefab", p => p.Image = Image(p)));
            Engine.RegisterPrefab("RoadPartPrefab", () => Prefab("RoadPartPrefab", typeof(RoadPartPrefab), typeof(cakeslice.Outline), typeof(Overlay)));
            Engine.RegisterPrefab("CampPrefab", () =>
            {
                var camp = Prefab("CampPrefab", typeof(CampPrefab));
                // The camp's world object is a separate parentless object, not a child of the
                // camp; its detector's trigger mask is only the "3D Orx" layer.
                camp.GetComponent<CampPrefab>().CampWorldObjectPrefab = Prefab("CampWorldObject", typeof(PointOrxDetector), typeof(BoxCollider));
                camp.GetComponent<CampPrefab>().CampWorldObjectPrefab.GetComponent<PointOrxDetector>().TriggerMask = LayerMask.GetMask("3D Orx");
                return camp;
            });
            Engine.RegisterPrefab("Gold2DPrefab", () => Prefab("Gold2DPrefab", typeof(Text)));
            Engine.RegisterPrefab("TooltipsWindow", () => Prefab("TooltipsWindow", typeof(TooltipsWindow)));
            Engine.RegisterPrefab("ObjectiveUI", () => Prefab("ObjectiveUI", typeof(ObjectiveUI)));
            // nameof keeps the registered key and object name equal to the class name.
            Engine.RegisterPrefab(nameof(GoldGeneratorPrefab), () => Prefab(nameof(GoldGeneratorPrefab), typeof(GoldGeneratorPrefab)));
            // Both select buttons carry SelectButtonPrefab; the key has the "SelectButtons/"
            // prefix, the object name does not.
            Engine.RegisterPrefab("SelectButtons/RepairButtonPrefab", () => Prefab("RepairButtonPrefab", typeof(SelectButtonPrefab)));
            Engine.RegisterPrefab("SelectButtons/RestoreButtonPrefab", () => Prefab("RestoreButtonPrefab", typeof(SelectButtonPrefab)));
            Engine.RegisterPrefab("CampInfoWindow", () => Prefab("CampInfoWindow", typeof(CampInfoWindow)));
            Engine.RegisterPrefab("BuildingInfoWindow", () => Prefab("BuildingInfoWindow", typeof(BuildingInfoWindow)));
            // Each obstacle is an empty root with a "Body" child on the "3D Buidings" layer that
            // holds the collider and ObstaclePrefab.
            foreach (var obstacle in new[] { "castle_wall_end", "castle_wall_straight", "castle_wall_corner", "house" })
            {
                // The foreach variable is a fresh copy each iteration, so each factory captures
                // its own name, e.g. "house" rather than the last one.
                Engine.RegisterPrefab(obstacle, () =>
                {
                    var root = Prefab(obstacle);
                    Child("Body", root, "3D Buidings", typeof(BoxCollider), typeof(ObstaclePrefab));
                    return root;
                });
            }
            // Units: orcs hit buildings and warriors, warriors hit orcs. Their 2D mirrors are the blank placeholders
            // under the same name, whose death clip ends in OnDeathAnimationEnds.
            foreach (var orc in new[] { "orc", "orc_archer", "orc_mage", "orc_chief" })
            {
                // Only "orc_mage" gets OrxMage; "orc", "orc_archer" and "orc_chief" get OrxPrefab.
                // Orcs aim at the buildings and warriors layers.
                Engine.RegisterPrefab(orc, () => Unit(orc, "3D Orx", LayerMask.GetMask("3D Buidings", "3D Warriors"), orc == "orc_mage" ? typeof(OrxMage) : typeof(OrxPrefab)));
                // Unlike the factory above, this line runs during registration: it loads the
                // OrxPrefab2D under the unit's name at once and maps the end of its "Die" clip to
                // OnDeathAnimationEnds after DeathClipSec.
                Load<OrxPrefab2D>(orc).Animator.EndEvents["Die"] = ("OnDeathAnimationEnds", DeathClipSec);
            }
            foreach (var warrior in new[] { "militia", "knight" })
            {
                // Warriors use the same Unit helper, on the "3D Warriors" layer, aiming only at
                // "3D Orx".
                Engine.RegisterPrefab(warrior, () => Unit(warrior, "3D Warriors", LayerMask.GetMask("3D Orx"), typeof(WarriorPrefab)));
                Load<WarriorPrefab2D>(warrior).Animator.EndEvents["Die"] = ("OnDeathAnimationEnds", DeathClipSec);
            }
            foreach (var bullet in new[] { "arrow", "orc_arrow" })
            {
                Engine.RegisterPrefab(bullet, () =>
                {
                    // Both bullets get accuracy 0.1 and damage detection 0.5; only "orc_arrow" is
                    // marked as an enemy arrow.
                    var go = Prefab(bullet, typeof(BulletPrefab), typeof(DamageSourceComponent));
                    var script = go.GetComponent<BulletPrefab>();
                    script.DamageSource = go.GetComponent<DamageSourceComponent>();
                    script.EnemyArrow = bullet == "orc_arrow";
                    script.AccuracyRange = 0.1f;
                    script.DamageDistanceDetect = 0.5f;
                    return go;
                });
            }
        }

        /// <summary>
        /// Objects are created in this order under main, and each reference between scripts is set
        /// by assigning the field right after the object is made.
        /// </summary>
        public static void Build(Transform main)
        {
            var astar = Scenes.Obj("AstarPath", main, typeof(AstarPath)).GetComponent<AstarPath>();
            // Only one graph is added, named OrxGraphName, matching the name given to
            // AstarOrxController below.
            astar.data.graphs.Add(new GridGraph { name = OrxGraphName });

            var camera = Scenes.Obj("Camera2D", main, typeof(Camera), typeof(Camera2DController), typeof(OverlayEffect));
            // The "MainCamera" tag makes this the camera Camera.main returns, which GamePlayer's
            // point command uses to turn world positions into screen pixels.
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            camera.GetComponent<Camera2DController>().Camera = camera.GetComponent<Camera>();
            Scenes.Obj("PostProcessing", main, typeof(PostProcessingEffect));

            var mc = Scenes.Obj("MainController", main, typeof(MainController));
            // GoldGenerators is a child of MainController, not of main.
            Scenes.Obj("GoldGenerators", mc.transform, typeof(GoldGeneratorController));

            // Each container is given its prefab by loading the name RegisterPrefabs used for it.
            Scenes.Obj("Tiles", main, typeof(TileController)).GetComponent<TileController>().TilePrefab = Load<TilePrefab>("TilePrefab");
            Scenes.Obj("Buildings", main, typeof(BuildingController)).GetComponent<BuildingController>().BuildingPrefab = Load<BuildingPrefab>("BuildingPrefab");
            Scenes.Obj("CastleParts", main, typeof(CastlePartsContainer)).GetComponent<CastlePartsContainer>().CastlePart2DPrefab = Load<CastlePart2DPrefab>("CastlePart2DPrefab");
            Scenes.Obj("RoadParts", main, typeof(RoadPartsContainer)).GetComponent<RoadPartsContainer>().RoadPartPrefab = Load<RoadPartPrefab>("RoadPartPrefab");
            Scenes.Obj("Camps", main, typeof(CampsContainer)).GetComponent<CampsContainer>().CampPrefab = Load<CampPrefab>("CampPrefab");
            Scenes.Obj("Castles", main, typeof(CastleController));
            Scenes.Obj("Roads", main, typeof(RoadController));
            Scenes.Obj("Towers", main, typeof(TowerController));
            Scenes.Obj("Surface", main, typeof(SurfaceController));
            // Orxes carries both the controller and the container on one object.
            Scenes.Obj("Orxes", main, typeof(OrxController), typeof(OrxContainer));
            Scenes.Obj("Warriors", main, typeof(WarriorContainer));
            Scenes.Obj("Bullets", main, typeof(BulletsContainer));
            Scenes.Obj("Effects", main, typeof(EffectContainer));
            Scenes.Obj("RuneEffect", main, typeof(RuneUpgradeEffect));
            Scenes.Obj("DefendersAI", main, typeof(DefendersAI));
            Scenes.Obj("AstarOrx", main, typeof(AstarOrxController)).GetComponent<AstarOrxController>().OrxGraphName = OrxGraphName;
            Scenes.Obj("Audio", main, typeof(AudioSFX_Controller));
            // Thunder sits on the same object as WeatherController.
            var weather = Scenes.Obj("Weather", main, typeof(WeatherController), typeof(Thunder)).GetComponent<WeatherController>();
            foreach (var type in new[] { WeatherType.Rain, WeatherType.Snow })
            {
                // Each weather object is named after its enum value ("Rain", "Snow"), and the type
                // is set on the last list entry, the one just added.
                weather.Weathers.Add(Scenes.Obj(type.ToString(), weather.transform, typeof(Weather)).GetComponent<Weather>());
                weather.Weathers[weather.Weathers.Count - 1].WeatherType = type;
            }

            // The screen-space UI: hand, gold, clock, objectives, wave markers and windows.
            var ui = Scenes.Obj("Canvas", main).transform;
            Scenes.Obj("Hand", ui, typeof(HandController)).GetComponent<HandController>().HandCardPrefab = Load<HandCardPrefab>("HandCardPrefab");
            Scenes.Obj("Gold", ui, typeof(GoldController), typeof(CoinController));
            var goldAnimation = Scenes.Obj("GoldAnimation", ui, typeof(GoldAnimationController)).GetComponent<GoldAnimationController>();
            goldAnimation.Gold2DPrefab = Load<GameObject>("Gold2DPrefab");
            goldAnimation.AddGoldContainer = Scenes.Obj("AddGold", goldAnimation.transform, typeof(Text));
            // The "+gold" text object starts hidden.
            goldAnimation.AddGoldContainer.SetActive(false);
            Scenes.Obj("PhaseClock", ui, typeof(PhaseClockComponent));
            Scenes.Obj("GoldToCards", ui, typeof(GoldToCardsComponent));
            var objectives = Scenes.Obj("Objectives", ui, typeof(ObjectivesController)).GetComponent<ObjectivesController>();
            // The chained assignment gives primary and secondary objectives the same ObjectiveUI
            // prefab.
            objectives.PrimaryObjectiveUI_prefab = objectives.SecondaryObjectiveUI_prefab = Load<GameObject>("ObjectiveUI");
            Scenes.Obj("WaveView", ui, typeof(WaveViewController));
            Scenes.Obj("WaveIndicators", ui, typeof(WaveScreenIndicatorController));
            Scenes.Obj("Tooltips", ui, typeof(TooltipsWindowController)).GetComponent<TooltipsWindowController>().WindowPrefab = Load<GameObject>("TooltipsWindow");

            var manager = Scenes.Obj("UI_Manager", ui, typeof(UI_Manager)).GetComponent<UI_Manager>();
            // Each Button call creates the control, adds the manager's method as its click
            // listener and returns the Button for the manager's field.
            manager.SpeedX1 = Button("SpeedX1", ui, manager.SetSpeedx1);
            manager.SpeedX2 = Button("SpeedX2", ui, manager.SetSpeedx2);
            manager.SpeedX3 = Button("SpeedX3", ui, manager.SetSpeedX3);
            manager.Stop = Button("Stop", ui, manager.SetPause);
            manager.Play = Button("Play", ui, manager.SetPlay);

            var windows = Scenes.Obj("Windows", ui, typeof(WindowController)).GetComponent<WindowController>();
            windows.WinWindow = Window("WinWindow", windows.transform);
            windows.WinCampaignWindow = Window("WinCampaignWindow", windows.transform);
            windows.LoseWindow = Window("LoseWindow", windows.transform);
            // These buttons live inside windows that start inactive. Two are named "Quit", so a
            // typed click by name picks among the active ones by index.
            Button("Next", windows.WinWindow.transform, windows.OnCLick_Next);
            Button("Quit", windows.WinCampaignWindow.transform, windows.OnCLick_Quit);
            Button("Retry", windows.LoseWindow.transform, windows.OnCLick_Retry);
            Button("Quit", windows.LoseWindow.transform, windows.OnCLick_Quit);
            Button("AbandonRun", windows.LoseWindow.transform, windows.OnCLick_AbandonRun);
            // Window returns the GameObject, so GetComponent fetches the extra script for the
            // controller's field.
            windows.DemoFinWindowWindow = Window("DemoFinWindow", windows.transform, typeof(DemoFinController)).GetComponent<DemoFinController>();
            windows.CastlePartUpgradeWindow = Window("CastleUpgradeWindow", windows.transform, typeof(CastleUpgradeWindow)).GetComponent<CastleUpgradeWindow>();
            windows.CardSelectWindow = Window("CardSelectWindow", windows.transform, typeof(CardSelectWindow)).GetComponent<CardSelectWindow>();
            // The card select window and the show cards window both load the same "CardPrefab".
            windows.CardSelectWindow.CardPrefab = Load<CardPrefab>("CardPrefab");
            var cards = Window("ShowCardsWindow", windows.transform, typeof(ShowCardsWindow)).GetComponent<ShowCardsWindow>();
            cards.CardPrefab = Load<CardPrefab>("CardPrefab");
            // The deck and discard buttons sit on the canvas and open the ShowCardsWindow; its
            // close button is inside it.
            Button("DeckButton", ui, cards.ShowDeckCards);
            Button("DiscardButton", ui, cards.ShowDiscardedCards);
            Button("CloseCardsButton", cards.transform, cards.HideWindow);
        }

        static T Load<T>(string path) where T : UnityEngine.Object => Resources.Load<T>(path);

        /// <summary>
        /// Every window is deactivated right after creation, so all of them start hidden.
        /// </summary>
        static GameObject Window(string name, Transform parent, params Type[] scripts)
        {
            var window = Scenes.Obj(name, parent, scripts);
            window.SetActive(false);
            return window;
        }

        /// <summary>
        /// Adds an Image and a Button and one onClick listener. GamePlayer.Click invokes these
        /// listeners when a Button is clicked with no method named.
        /// </summary>
        public static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
        {
            var button = Scenes.Obj(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>
        /// Creates a parentless object and adds the scripts in the order given.
        /// </summary>
        static GameObject Prefab(string name, params Type[] scripts)
        {
            var go = new GameObject(name);
            foreach (var script in scripts)
                go.AddComponent(script);
            return go;
        }

        /// <summary>
        /// SetParent with worldPositionStays false keeps the child's default local position under
        /// the parent.
        /// </summary>
        static GameObject Child(string name, GameObject parent, string layer, params Type[] scripts)
        {
            var child = Prefab(name, scripts);
            child.layer = LayerMask.NameToLayer(layer);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>A tile's four side hints, Top, Right, Bottom, Left.</summary>
        static SpriteRenderer[] Sides(string name, GameObject tile)
        {
            // Creates children named name + 0 to 3, e.g. "RoadSide0" to "RoadSide3", in Top,
            // Right, Bottom, Left order.
            return Enumerable.Range(0, 4).Select(i => Child(name + i, tile, "Default", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()).ToArray();
        }

        /// <summary>
        /// For the standalone "CardPrefab" the parent is null and the card stays a root. The
        /// "CardButton" child's Button becomes CardPrefab.Button.
        /// </summary>
        static GameObject Card(string name, Transform parent)
        {
            var card = Prefab(name, typeof(CardPrefab));
            card.transform.SetParent(parent, false);
            var cardButton = Prefab("CardButton", typeof(Image), typeof(Button));
            cardButton.transform.SetParent(card.transform, false);
            card.GetComponent<CardPrefab>().Button = cardButton.GetComponent<Button>();
            return card;
        }

        /// <summary>A building's 2D prefab: its picture is the clickable, highlighted part on the buildings' layer.</summary>
        static GameObject Building<T>(string name, Action<T> link) where T : BaseBuildingPrefab
        {
            // link runs on the building's own T script before the "DamageStatePrefab" child is
            // added.
            var building = Prefab(name, typeof(T));
            link(building.GetComponent<T>());
            building.GetComponent<T>().DamageView = Child("DamageStatePrefab", building, "Default", typeof(DamageView)).GetComponent<DamageView>();
            return building;
        }

        /// <summary>
        /// The picture is a child on the "2D Buildings" layer with a HighlightComponent beside the
        /// sprite.
        /// </summary>
        static SpriteRenderer Image(Component owner)
        {
            return Child("Image", owner.gameObject, "2D Buildings", typeof(SpriteRenderer), typeof(HighlightComponent)).GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// layer is one layer name turned into a number by NameToLayer, while aimLayers is a
        /// bitmask from LayerMask.GetMask; the unit's own script is added first.
        /// </summary>
        static GameObject Unit(string name, string layer, int aimLayers, Type script)
        {
            var unit = Prefab(name, script, typeof(AimComponent), typeof(DelayedDamageSourceComponent), typeof(BoxCollider), typeof(Seeker), typeof(AIPath), typeof(AIDestinationSetter));
            unit.layer = LayerMask.NameToLayer(layer);
            unit.GetComponent<DelayedDamageSourceComponent>().AimLayers = aimLayers;
            return unit;
        }
    }
}
