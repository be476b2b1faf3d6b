/*
 * Runs one mission scene. Awake requires the player's campaign to name a current mission and map.
 * It loads the map, builds the Stage from the deck, places the start tiles and throws if no castle
 * results, then initialises the scene controllers. Update advances a scaled mission clock and
 * spawns each wave whose time has passed, recording its code so it never spawns twice. A card is
 * played by calling OnHandCardSelected, then OnSuitableLocationSelected, then
 * OnCardLocationConfirmed. CheckWin, CheckLose, AutoWin and AutoLose end the mission through
 * FinishMission, whose flag makes later checks and speed changes do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Core;
using Core.Enums;
using GameData;
using LocalizationData;
using PlayerData;
using SceneMain.Components;
using SceneMain.Containers;
using SceneMain.Containers.Buildings;
using SceneMain.Helpers;
using SceneMain.Messengers;
using SceneMain.Prefabs;
using SceneMain.Prefabs.Units;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using Utils.Camera;
using Debug = UnityEngine.Debug;

namespace SceneMain
{
    /// <summary>
    /// Scene-wide hub reached through Instance. Awake calls straight into the serialized controller
    /// and container fields, so they must be assigned before the scene starts.
    /// </summary>
    public class MainController : MonoBehaviour
    {
        /// <summary>
        /// Subscribers take no arguments and read GameSpeed themselves after the event fires.
        /// </summary>
        public delegate void GameSpeedChanged();

        /// <summary>
        /// Raised only by ChangeGameSpeed, and only while the mission is unfinished.
        /// </summary>
        public event GameSpeedChanged OnGameSpeedChanged;

        [Header("Controllers")] public TileController TileController;
        public HandController HandController;
        public OrxController OrxController;
        public GoldController GoldController;
        public GoldAnimationController GoldAnimationController;
        public BuildingController BuildingController;
        public CampsContainer CampsContainer;
        public TowerController TowerController;
        public WindowController WindowController;
        public WaveViewController WaveViewController;
        public WaveScreenIndicatorController WaveScreenIndicatorController;
        public TooltipsWindowController TooltipsWindowController;
        public CastleController CastleController;
        public RoadController RoadController;
        public SurfaceController SurfaceController;
        public ObjectivesController ObjectiveController;
        public AudioSFX_Controller AudioSFX_Controller;

        public Camera2DController Camera2DController;
        public AstarOrxController AstarOrxController;
        public WeatherController WeatherController;
        public PostProcessingEffect PostProcessingEffect;

        [Header("Containers")] public WarriorContainer WarriorContainer;
        public OrxContainer OrxContainer;
        public BulletsContainer BulletsContainer;
        public CastlePartsContainer CastlePartsContainer;
        public RoadPartsContainer RoadPartsContainer;
        public EffectContainer EffectContainer;

        [Header("Manager")] public UI_Manager UI_Manager;

        public RuneUpgradeEffect RuneEffect;

        [Header("AI")] public DefendersAI DefendersAI;

        /// <summary>
        /// Backing field for the GoldGeneratorController property, filled on first access.
        /// </summary>
        private GoldGeneratorController _goldGeneratorController;
        /// <summary>
        /// This is a field of each component, so every new MainController claims Instance in its
        /// own Awake. It only stops a repeated Awake on the same component from assigning Instance
        /// again.
        /// </summary>
        private bool _isInstanceSet;
        /// <summary>
        /// Set by OnHandCardSelected and cleared by PlayCard. OnSuitableLocationSelected and
        /// PlayCard throw NotSupportedException when it is empty, and PlayCardAudio reads .Value
        /// without checking.
        /// </summary>
        private Guid? _currentlySelectedHandCardGuid;
        private float _timeActive;
        /// <summary>
        /// The castle whose loss ends the mission. It is the first castle found while placing start
        /// tiles, and UnionCastles moves it to the merged castle.
        /// </summary>
        private Guid? _mainCastleId;
        /// <summary>
        /// Stored by OnCardLocationConfirmed before PlayCard runs, so the gold animation in
        /// PlayCard appears at the tile being played.
        /// </summary>
        private Point _currentlyPlayCardPoint;
        /// <summary>
        /// Wave codes already spawned. Update, SpawnWave and GetNearWaves use it to skip those
        /// waves, and CheckWin compares its count with the mission's wave total.
        /// </summary>
        private List<Guid> _spawnedWaves = new List<Guid>();
        private float _userSpeedValue = 1f;

        [Header("LoadComponents")] 
        public PhaseClockComponent PhaseClock;

        /// <summary>
        /// Mission clock in game seconds, scaled by GameSpeed. It is static, so it outlives a scene
        /// reload, which is why Awake sets it back to zero.
        /// </summary>
        public static float TimeFromStartSec { get; private set; }
        public Point LastTileOnClick;

        /// <summary>
        /// Once true, CheckWin, CheckLose and ChangeGameSpeed return without acting.
        /// </summary>
        private bool _isMissionFinished;

        /// <summary>
        /// Multiplier applied to Time.deltaTime when Update advances the mission clock.
        /// </summary>
        public float GameSpeed { get; private set; }

        /// <summary>
        /// Looks up a GoldGeneratorController among this object's children on first read and caches
        /// it, so later reads skip the search.
        /// </summary>
        public GoldGeneratorController GoldGeneratorController
        {
            get
            {
                if (_goldGeneratorController == null)
                {
                    _goldGeneratorController = GetComponentInChildren<GoldGeneratorController>();
                }

                return _goldGeneratorController;
            }
        }

        public Stage Stage { get; private set; }
        /// <summary>
        /// Tile of the vault most recently passed to OpenVault with a non-null building.
        /// </summary>
        public Core.Tile LastVaultOpen { get; private set; }

        public static MainController Instance { get; private set; }

        /// <summary>
        /// Cleared by PlayCard. Nothing else in this class sets it.
        /// </summary>
        public bool IsSelectionBlocked { get; set; }

        public MissionModel CurrentMission { get; private set; }
        public MapModel CurrentMap { get; private set; }

        /// <summary>
        /// Order matters. The Stage must exist before the hand and gold are initialised and before
        /// start tiles are added. Tiles must be added before they are drawn, towers updated and
        /// area effects recalculated. The objective rows need CurrentMission and CurrentMap to be
        /// loaded.
        /// </summary>
        public void Awake()
        {
            AudioSFX_Controller.Mute();
            var timer = Stopwatch.StartNew();

            if (!_isInstanceSet)
            {
                Instance = this;
                _isInstanceSet = true;
            }

            // Both helpers are reset before this mission creates any objective row or selection.
            GlobalSelectObserver.Reset();
            ObjectivesHelper.Reset();

            GameSpeed = 1;
            _userSpeedValue = GameSpeed;
            // A global pause left by the last mission's end or menu does not carry into this one.
            TimeController.IsGlobalPause = false;
            TimeFromStartSec = 0;
            if (PlayerDataManager.Player.CurrentCampaign == null)
            {
                throw new NotSupportedException("Call PlayerService.StartCampaign before!");
            }

            if (string.IsNullOrEmpty(PlayerDataManager.Player.CurrentCampaign.CurrentMissionCode) ||
                string.IsNullOrEmpty(PlayerDataManager.Player.CurrentCampaign.CurrentMapCode))
            {
                throw new NotSupportedException("Call PlayerService.StartMission before!");
            }
            
            // The map is loaded by its code through YamlLoader. The mission, by contrast, is read
            // from GameDataManager.Missions.
            CurrentMap = YamlLoader.LoadFromDirectory<MapModel>(
                PlayerDataManager.Player.CurrentCampaign.CurrentMapCode, GameDataManager.Maps, "Maps");
            WeatherController.ChangeWeather(CurrentMap.Weather);
            WeatherController.RandomWeatherIntensity();
            WeatherController.RandomWeatherRotate(160f, 200f);

            CurrentMission = GameDataManager.Missions[PlayerDataManager.Player.CurrentCampaign.CurrentMissionCode];

            // Copies the campaign deck into an array for the Stage.
            string[] deck = PlayerDataManager.Player.CurrentCampaign.CurrentDeck.ToArray();

            Stage = new Stage(CurrentMap, deck);

            // Moves the hand container before HandController.Init runs.
            ScreenResolutionChangesInit();

            HandController.Init();
            GoldController.Init();

            if (CurrentMap.StartTiles != null)
            {
                // Start tiles at point (0,0) are skipped. For example, entries at (0,0), (1,0) and
                // (0,1) add only the last two.
                foreach (var startTile in CurrentMap.StartTiles.Where(x => x.Point != new Point(0, 0)))
                {
                    Stage.AddTile(startTile.TileCode, startTile.CardRotation, startTile.Point);
                    // Checked after every added tile, so the first castle that appears in
                    // Stage.Castles becomes the main castle, and later ones are ignored.
                    if (!_mainCastleId.HasValue && Stage.Castles.Count > 0)
                    {
                        _mainCastleId = Stage.Castles.First().Value.Id;
                    }
                }
                // Drawn only once all start tiles are in the Stage, so the view matches the full
                // starting layout.
                TileController.DrawTiles(Stage.Tiles, CurrentMap);
                TowerController.UpdateTowers();
                Stage.RecalculateAreaEffects();
            }
            else
            {
                TileController.DrawTiles(Stage.Tiles, CurrentMap);
            }

            // With no start tiles, no castle is ever found, so such a map always reaches this
            // throw.
            if (!_mainCastleId.HasValue)
            {
                throw new NotImplementedException($"Invalid map - {CurrentMap.Code}! Castle is missing!");
            }

            TileController.UpdateFog();
            SurfaceController.Init();
            WaveViewController.Init(CurrentMission);
            Debug.Log(String.Format("Loading... PlayerDataManager.Player...  {0}",
                PlayerDataManager.Player != null));
            // The wave objective goes in the primary container and the vault objective in the
            // secondary one. Both rows format their text from CurrentMission and CurrentMap,
            // loaded above.
            ObjectiveController.CreateObjective(ObjectiveCode.Wave, ObjectiveType.Primary);
            ObjectiveController.CreateObjective(ObjectiveCode.Vault, ObjectiveType.Secondary);

            AstarOrxController.Init();
            
            WeatherController.Init();
            
            // PhaseClock.Init is called here and again in Start.
            PhaseClock.Init();
            
            // Sound stays muted from the first line of Awake until loading completes.
            AudioSFX_Controller.UnMute();
            
            timer.Stop();
            Debug.Log(String.Format("Loading... Main Controller... {0} ms passed",
                timer.ElapsedMilliseconds));
        }

        /// <summary>
        /// Runs after every Awake in the scene. After the optional tutorial, it puts screen
        /// indicators on the earliest group of pending waves.
        /// </summary>
        public void Start()
        {
            //Turn if needed tutorial on
            SceneStateController.Instance.Tutorial.TryStartTutorial();
            
            PhaseClock.Init();
            
            foreach (var wave in GetNearWaves())
            {
                WaveScreenIndicatorController.CreateIndicator(wave);
            }
        }

        /// <summary>
        /// Only an exact 1792x728 screen moves the hand container, to local position (350, 50, 0).
        /// Every other size keeps the prefab layout.
        /// </summary>
        private void ScreenResolutionChangesInit()
        {
            if (Camera2DController.ScreenSize == new Vector2Int(1792, 728))
            {
                HandController.Container.GetComponent<RectTransform>().localPosition =
                    new Vector3(350, 50, 0);
            }
        }

        /// <summary>
        /// The clock grows by Time.deltaTime times GameSpeed. At speed 2, a 0.02 s frame adds 0.04
        /// s. A wave spawns once the clock is strictly past its spawn time.
        /// </summary>
        public void Update()
        {
            TimeFromStartSec += Time.deltaTime * GameSpeed;

            var spawnedItems =
                CurrentMission.Waves.Where(x => TimeFromStartSec > x.SpawnTimeFromStartSec && !_spawnedWaves.Contains(x.Code)).ToArray();
            foreach (var wave in spawnedItems)
            {
                SpawnWave(wave);
            }

            // After any spawn this frame, the next pending group gets screen indicators.
            if (spawnedItems.Any())
            {
                GetNearWaves();
                foreach (var wave in GetNearWaves())
                {
                    WaveScreenIndicatorController.CreateIndicator(wave);
                }
            }
        }

        /// <summary>
        /// The code is recorded before OrxController.Spawn runs. Any wave spawn switches the world
        /// to night, and CheckWin switches it back to day.
        /// </summary>
        private void SpawnWave(Wave wave)
        {
            if (!_spawnedWaves.Contains(wave.Code))
            {
                TryPlayWaveAudioClip(wave);
                _spawnedWaves.Add(wave.Code);
                OrxController.Spawn(wave);
                TimeController.SetTimeNight();
            }
        }

        /// <summary>
        /// Spawns the earliest pending group at once and sets the clock to that group's spawn time.
        /// For example, with the clock at 45 and the next group at 120, the clock becomes 120.
        /// </summary>
        public void SpawnCurrentWave()
        {
            foreach (var wave in GetNearWaves())
            {
                SpawnWave(wave);
                TimeFromStartSec = wave.SpawnTimeFromStartSec;
            }

            // Adds one unscaled frame delta, so the clock sits just past the spawn time it jumped
            // to.
            TimeFromStartSec += Time.deltaTime;

            foreach (var wave in GetNearWaves())
            {
                WaveScreenIndicatorController.CreateIndicator(wave);
            }
        }

        /// <summary>
        /// The clip is loaded from Resources by the wave's path. Music changes only if the clip is
        /// found and differs from the current background clip, so a shared clip keeps playing
        /// without restarting.
        /// </summary>
        public void TryPlayWaveAudioClip(Wave wave)
        {
            if (wave.WaveAudioClip != null)
            {
                AudioClip audioClip = (AudioClip) Resources.Load(wave.WaveAudioClip);
                if (audioClip != null && audioClip != AudioSFX_Controller.BackgroundMusic.clip)
                {
                    AudioSFX_Controller.BackgroundMusic.clip = audioClip;
                    AudioSFX_Controller.BackgroundMusic.Play();
                }
            }
        }

        /// <summary>
        /// Ignored once the mission is finished. Otherwise subscribers are notified on every call,
        /// even when the speed is unchanged.
        /// </summary>
        public void ChangeGameSpeed(float speed)
        {
            if (!_isMissionFinished)
            {
                GameSpeed = speed;
                OnGameSpeedChanged?.Invoke();
            }
        }

        /// <summary>
        /// Records the card even when its type is unsupported. Tile, Spell and Curse cards
        /// highlight suitable locations, in red when CurrentGold is below the price: price 30 with
        /// 20 gold shows red, 30 with 30 does not. Rune cards use rune highlighting instead.
        /// </summary>
        public void OnHandCardSelected(Guid guid)
        {
            _currentlySelectedHandCardGuid = guid;

            var card = Stage.MissionCards[guid].CardModel;

            switch (card.CardType)
            {
                case CardType.Tile:
                case CardType.Spell:
                case CardType.Curse:
                {
                    var locations = Stage.GetSuitableLocations(card);
                    if (GoldController.CurrentGold >= card.Price)
                    {
                        TileController.HighlightSuitableLocations(locations);
                    }
                    else
                    {
                        TileController.HighlightSuitableLocations(locations, Color.red);
                    }

                    HighlightController.HighlightForCardTrade(card);
                    break;
                }
                case CardType.Rune:
                    HighlightController.HighlightByRune(card);
                    break;
                default:
                    Debug.LogError($"MainController: Unsupported Card Type {card.CardType}!");
                    break;
            }
        }

        /// <summary>
        /// tile.Guid is the tile's map Point. The draft offers only the rotations the Stage allows
        /// for the selected card's code at that point.
        /// </summary>
        public void OnSuitableLocationSelected(TilePrefab tile)
        {
            if (!_currentlySelectedHandCardGuid.HasValue)
            {
                throw new NotSupportedException("OnCardLocationConfirmed _currentlySelectedHandCardGuid is null!");
            }

            var code = Stage.MissionCards[_currentlySelectedHandCardGuid.Value].CardModel.Code;
            var rotations = Stage.GetAvailableRotations(code, tile.Guid);
            tile.SetCardDraft(rotations.ToArray(), code);
        }

        /// <summary>
        /// Only Tile cards play a sound. Because it reads the selection without a check, it must
        /// run before PlayCard clears it.
        /// </summary>
        private void PlayCardAudio()
        {
            var card = Stage.MissionCards[_currentlySelectedHandCardGuid.Value].CardModel;
           switch (card.CardType)
            {
                case CardType.Tile:
                    PlayTileAudio(GameDataManager.Tiles[card.Code]);
                    break;
                case CardType.Spell:
                    break;
                case CardType.Rune:
                    break;
                case CardType.Curse:
                    break;
                default:
                    Debug.LogError("Incorrect card type");
                    break;
            }
        }
        //После нажатия на кнопку построить
        private void PlayTileAudio(TileModel model)
        {
            if (model.BuildingsTypeSorting() == BuildingType.Castle)
            {
                AudioSFX_Controller.PlayCastlePlace();
            }

            if (model.BuildingsTypeSorting() == BuildingType.Road)
            {
                AudioSFX_Controller.PlayRoadPlace();
            }
        }

        /// <summary>
        /// The order is fixed. The point is stored for PlayCard's gold animation, and the sound
        /// plays before PlayCard clears the selection. The tile is then added to the Stage from the
        /// draft code and rotation and settled in the views. Fog, orx targets, towers and area
        /// effects are refreshed, and the pathfinding graph is rescanned last so orx paths see the
        /// new tile.
        /// </summary>
        public void OnCardLocationConfirmed(TilePrefab tile)
        {
            _currentlyPlayCardPoint = tile.Guid;
            PlayCardAudio();
            PlayCard();
            Stage.AddTile(tile.DraftCardCode, tile.DraftCardRotation, tile.Guid);
            var tileToSettle = Stage.Tiles[tile.Guid];
            tile.Settle(tileToSettle);
            CastleController.Settle(tileToSettle);
            // Distinct makes a castle that spans several parts of this tile upgrade once.
            foreach (var structureId in tileToSettle.CastleParts.Where(x => x.Structure != null)
                .Select(x => x.Structure.Id).Distinct())
            {
                CastleController.Upgrade(Stage.Castles[structureId]);
            }

            RoadController.Settle(tileToSettle);
            TileController.UpdateFog();
            OrxMessenger.UpdateTarget();
            TowerController.UpdateTowers();
            Stage.RecalculateAreaEffects();
            GoldAnimationController.GoldSpecsCheck(tile);
            SpawnTileSetEffect(tile.Tile.Location);
            AstarOrxController.OrxGraph.Scan();
        }

        /// <summary>
        /// Plays only after the mission clock passes 2 seconds, so tiles placed at the very start
        /// show no effect.
        /// </summary>
        private void SpawnTileSetEffect(Point location)
        {
            if (TimeFromStartSec > 2)
            {
                EffectContainer.TileSetEffect.gameObject.transform.position =
                    location.ConvertToMapPoint();
                EffectContainer.TileSetEffect.Play();
            }
        }

        /// <summary>
        /// Only a positive price is charged, shown as a negative gold animation at the play point.
        /// The card is discarded, the selection is cleared and the hand is refreshed without
        /// animation.
        /// </summary>
        public void PlayCard()
        {
            if (!_currentlySelectedHandCardGuid.HasValue)
            {
                throw new NotSupportedException("OnCardLocationConfirmed _currentlySelectedHandCardGuid is null!");
            }

            var card = Stage.MissionCards[_currentlySelectedHandCardGuid.Value].CardModel;
            if (card.Price > 0)
            {
                GoldAnimationController.AddGold2DTileMap(_currentlyPlayCardPoint, -card.Price);
                GoldController.Pay(card.Price);
            }

            Stage.DiscardCard(_currentlySelectedHandCardGuid.Value);
            IsSelectionBlocked = false;
            _currentlySelectedHandCardGuid = null;
            HandController.UpdateCards(false);
            GlobalSelectObserver.ClearSelection();
        }

        /// <summary>
        /// While any orx object is active nothing happens. When none is, buildings are restored,
        /// day returns and the wave objective updates on every call, even between waves. The
        /// mission is won only once every wave has spawned: with 3 waves and 2 spawned it returns
        /// before WinInner.
        /// </summary>
        public void CheckWin()
        {
            if (_isMissionFinished)
            {
                return;
            }

            if (OrxController.Items.Any(x => x.gameObject.activeSelf))
            {
                return;
            }

            BuildingController.RestoreBuildingsOnWaveEnd();
            
            TimeController.SetTimeDay();

            ObjectivesHelper.WaveObjectiveUpdate();

            if (_spawnedWaves.Count < CurrentMission.Waves.Length)
            {
                return;
            }

            WinInner();
        }

        /// <summary>
        /// Only losing the main castle ends the mission. Any other castle id passed here does
        /// nothing.
        /// </summary>
        public void CheckLose(Guid castleId)
        {
            if (_isMissionFinished)
            {
                return;
            }

            if (_mainCastleId == castleId)
            {
                LoseInner();
            }
        }

        /// <summary>
        /// An empty list does nothing. Each road is registered with RoadController.
        /// </summary>
        public void AddRoad(List<Road> roads)
        {
            if (roads.Any())
            {
                var usedPoints = new List<Point>();
                foreach (var road in roads)
                {
                    RoadController.AddRoad(road);
                    //Assigning unique profile point
                    var uniqueLocation = road.RoadParts.OrderBy(x => Guid.NewGuid())
                        .First(x => !usedPoints.Contains(x.Location)).Location;
                    foreach (var roadPart in road.RoadParts)
                    {
                        usedPoints.Add(uniqueLocation);
                    }
                }
            }
        }

        /// <summary>
        /// Both the Stage and the hand view reset only when the Stage allows it.
        /// </summary>
        public void ResetHand()
        {
            if (Stage.CanResetHand())
            {
                Stage.ResetHand();
                HandController.ResetHand();
            }
        }

        /// <summary>
        /// A null vault is ignored. Otherwise the card selection window opens for the vault's
        /// building type and the vault objective is updated.
        /// </summary>
        public void OpenVault(BuildingModel vault, Core.Tile vaultTile)
        {
            if (vault != null)
            {
                LastVaultOpen = vaultTile;

                WindowController.CardSelectWindow.Show(vault.Type);

                ObjectivesHelper.VaultObjectiveUpdate();
            }
        }

        /// <summary>
        /// Clears only the tile view and its road parts. A location with no tile view is logged and
        /// left alone, and the Stage is not changed here.
        /// </summary>
        public void RemoveTile(Core.Tile tile)
        {
            var location = tile.Location;
            if (!TileController.Items.ContainsKey(location))
            {
                Debug.LogError($"TileController: Trying to remove tile that do not exist {location}!");
                return;
            }

            TileController.Items[location].Clear();
            RoadController.OnTileRemove(tile);
        }

        /// <summary>
        /// Takes the unspawned waves in spawn-time order and returns all that share the earliest
        /// time. Pending times 60, 60 and 90 return the two waves at 60. The result is empty once
        /// every wave has spawned.
        /// </summary>
        public Wave[] GetNearWaves()
        {
            var waves = new List<Wave>();
            float? lastWaveSpawnTime = null;


            foreach (var wave in CurrentMission.Waves.Where(x => !_spawnedWaves.Contains(x.Code))
                .OrderBy(x => x.SpawnTimeFromStartSec))
            {
                if (!lastWaveSpawnTime.HasValue)
                {
                    waves.Add(wave);
                    lastWaveSpawnTime = wave.SpawnTimeFromStartSec;
                }
                else
                {
                    if (wave.SpawnTimeFromStartSec == lastWaveSpawnTime.GetValueOrDefault())
                    {
                        waves.Add(wave);
                    }
                }
            }

            return waves.ToArray();
        }

        /// <summary>
        /// The Stage is changed first, then the hand view redraws from it.
        /// </summary>
        public void AddCardToDrawDeck(string cardCode)
        {
            Stage.AddCardToDrawDeck(cardCode);
            HandController.UpdateView();
        }

        /// <summary>
        /// Cards are refreshed without animation before the view redraws.
        /// </summary>
        public void AddCardToHand(string cardCode)
        {
            Stage.AddCardToHand(cardCode);
            HandController.UpdateCards(false);
            HandController.UpdateView();
        }

        /// <summary>
        /// The coroutine runs on this component, so it stops if this object is disabled or
        /// destroyed.
        /// </summary>
        public void AnimatedAddCard(string cardCode, Vector3 source, bool toHand)
        {
            StartCoroutine(animatedAddCard(cardCode, source, toHand));
        }

        /// <summary>
        /// A new mission card is created under a fresh key. It flies from the source's screen point
        /// to the screen centre over 1 s with a 1.5 scale modifier, then waits 1.5 s in total
        /// before its second flight.
        /// </summary>
        private IEnumerator animatedAddCard(string cardCode, Vector3 source, bool toHand)
        {
            float stageTimeDelay = 1f;
            float formDeckDelay = 0.5f;
            float flyModifier = 1.5f;

            var key = Guid.NewGuid();
            var centerScreen = new Vector3(Screen.width * .5f, Screen.height * .55f, 0f);
            var prefab = HandController.CreateCard();
            Stage.MissionCards.Add(key, new MissionCard(key, cardCode));
            prefab.Init(key, GameDataManager.Cards[cardCode]);
            prefab.transform.localScale = Vector3.one * 0.2f;
            prefab.CardPrefab.Trail.gameObject.SetActive(true);

            prefab.CurveFly.modif_Scale(flyModifier);
            prefab.CurveFly.Init(centerScreen, Camera2DController.Camera.WorldToScreenPoint(source), stageTimeDelay,
                true, false);

            yield return new WaitForSeconds(stageTimeDelay + formDeckDelay);

            // The hand limit is checked after the first flight, against the hand as it is then. A
            // hand card that does not fit is marked ForcedExhaust instead of being added.
            if (!toHand || (HandController.Items.Count + 1) <= GameDataManager.Settings.MaxHandCardCount)
            {
                if (toHand)
                {
                    Stage.HandCards.Add(key);
                    HandController.Items.Add(key, prefab);
                }
                prefab.CurveFly.modif_Scale(1);
                // Uses the hand count after any add above to place the card at the end of the
                // hand.
                var shift = HandHelper.GetCardShift(HandController.Items.Count + 1, HandController.Items.Count - 1);

                Vector3 end = Vector3.zero;
                // A hand card lands at the hand container plus its shift. A deck card lands on the
                // deck icon, and its code reaches the Stage through AddCardToDrawDeck only after
                // the second flight.
                if (toHand)
                    end = HandController.Container.GetComponent<RectTransform>().position + shift;
                else
                {
                    end = UI_Manager.CardDeck.position;
                    prefab.CurveFly.modif_EndObjectEnable(false);
                }

                prefab.CurveFly.Init(end, centerScreen, stageTimeDelay,
                    true, false);

                yield return new WaitForSeconds(stageTimeDelay);
                if (toHand)
                    HandController.UpdateView();
                else
                    AddCardToDrawDeck(cardCode);
                prefab.CardPrefab.Trail.gameObject.SetActive(false);
            }
            else
            {
                // An exhausted card keeps its MissionCards entry but is never put in HandCards or
                // the hand view.
                Stage.MissionCards[key].ForcedExhaust = true;
                prefab.ExhaustCard();
            }
        }

        /// <summary>
        /// Skips the enemy and wave checks of CheckWin and goes straight through FinishMission.
        /// </summary>
        public void AutoWin()
        {
            WinInner();
        }

        /// <summary>
        /// Skips the main castle check of CheckLose.
        /// </summary>
        public void AutoLose()
        {
            LoseInner();
        }

        /// <summary>
        /// Reloads the scene at build index 0 after telling SceneStateController to start from the
        /// main scene.
        /// </summary>
        public void RestartMission()
        {
            SceneStateController.StartFromMainOnReload();
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// The game stops before PlayerService records the finished mission. The campaign window is
        /// shown instead of the mission window when TryFinishCampaign reports the campaign
        /// complete.
        /// </summary>
        private void WinInner()
        {
            FinishMission();

            PlayerService.FinishMission();

            if (PlayerService.TryFinishCampaign())
            {
                WindowController.ShowWinCampaignWindow();
            }
            else
            {
                WindowController.ShowWinWindow();
            }
        }

        private void LoseInner()
        {
            FinishMission();

            WindowController.ShowLoseWindow();
        }

        /// <summary>
        /// Stops the game globally, sets the flag that blocks later win, lose and speed changes,
        /// and drops any selection.
        /// </summary>
        private void FinishMission()
        {
            TimeController.GlobalStopGame();

            _isMissionFinished = true;
            GlobalSelectObserver.ClearSelection();
        }

        /// <summary>
        /// When the merged castles include the main castle, the main id moves to the new castle, so
        /// CheckLose keeps tracking it. A null id array changes nothing.
        /// </summary>
        public void UnionCastles(Guid newCastleId, Guid[] castleIds)
        {
            if (_mainCastleId.HasValue && castleIds != null && castleIds.Contains(_mainCastleId.Value))
            {
                _mainCastleId = newCastleId;
            }
        }
    }
}
