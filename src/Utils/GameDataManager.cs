/*
 * Loads every kind of game data once from "GameData" through YamlLoader, then copies each list
 * into a static dictionary keyed by the model's Code. Any code can then look models up without a
 * reference to this component. All state is static and shared. The first Awake to run does the
 * loading, and any later instance returns at once. The dictionaries and Settings are filled only
 * by that first Awake, so readers must run after it. LogInfo on the loading instance decides
 * whether the load time is printed.
 */
using System.Collections.Generic;
using System.Diagnostics;
using GameData;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Utils
{
    public class GameDataManager : MonoBehaviour
    {
        public bool LogInfo;
        /// <summary>
        /// This is set before loading starts, so if loading throws partway, later Awake calls still
        /// skip it and the dictionaries stay partly filled.
        /// </summary>
        static bool _isLoaded;
        static GameDataModel _gameData;
        /// <summary>
        /// Set only by the loading Awake, from the loaded model.
        /// </summary>
        public static Settings Settings { get; private set; }
        public static bool Mission1Passed { get; set; }
        public static Dictionary<string, MapModel> Maps = new Dictionary<string, MapModel>();
        /// <summary>
        /// From here down, each dictionary is filled by Awake from the matching list, and nothing
        /// here clears or removes entries.
        /// </summary>
        public static Dictionary<string, CardModel> Cards = new Dictionary<string, CardModel>();
        public static Dictionary<string, TileModel> Tiles = new Dictionary<string, TileModel>();
        public static Dictionary<string, HouseModel> Houses = new Dictionary<string, HouseModel>();
        public static Dictionary<string, PerkModel> Perks = new Dictionary<string, PerkModel>();
        public static Dictionary<string, OrxModel> Orxes = new Dictionary<string, OrxModel>();
        public static Dictionary<string, WarriorModel> Warriors = new Dictionary<string, WarriorModel>();
        public static Dictionary<string, RuneModel> Runes = new Dictionary<string, RuneModel>();
        public static Dictionary<string, CampaignModel> Campaigns = new Dictionary<string, CampaignModel>();
        public static Dictionary<string, MissionModel> Missions = new Dictionary<string, MissionModel>();
        public static Dictionary<string, MissionTypeModel> MissionTypes = new Dictionary<string, MissionTypeModel>();
        public static Dictionary<string, CardGoldSpecModel> CardGoldSpecs = new Dictionary<string, CardGoldSpecModel>();
        public static Dictionary<string, CardPackModel> CardPacks = new Dictionary<string, CardPackModel>();
        public static Dictionary<string, BulletModel> Bullets = new Dictionary<string, BulletModel>();
        public static Dictionary<string, TooltipsModel> Tooltips = new Dictionary<string, TooltipsModel>();
        /// <summary>
        /// Castle levels and tutorial steps are keyed by int Codes rather than strings.
        /// </summary>
        public static Dictionary<int, CastleLevelModel> CastleLevels = new Dictionary<int, CastleLevelModel>();
        public static Dictionary<int, TutorialStepModel> TutorialSteps = new Dictionary<int, TutorialStepModel>();

        public void Awake()
        {
            if (_isLoaded)
            {
                return;
            }

            _isLoaded = true;

            var watch = Stopwatch.StartNew();
            // The whole data set arrives as one model, and each list in it is copied into its own
            // dictionary below.
            _gameData = YamlLoader.LoadAll<GameDataModel>("GameData");
            foreach (var cardGoldSpec in _gameData.CardGoldSpecs)
            {
                // Dictionary.Add throws on a repeated Code, so a duplicate in the data stops Awake
                // here, and every later dictionary and Settings stay unfilled.
                CardGoldSpecs.Add(cardGoldSpec.Code, cardGoldSpec);
            }

            foreach (var cardPackModel in _gameData.CardPacks)
            {
                CardPacks.Add(cardPackModel.Code, cardPackModel);
            }

            foreach (var bulletModel in _gameData.Bullets)
            {
                Bullets.Add(bulletModel.Code, bulletModel);
            }

            foreach (var cardModel in _gameData.Cards)
            {
                Cards.Add(cardModel.Code, cardModel);
            }

            foreach (var tileModel in _gameData.Tiles)
            {
                Tiles.Add(tileModel.Code, tileModel);
            }

            foreach (var perkModel in _gameData.Perks)
            {
                Perks.Add(perkModel.Code, perkModel);
            }

            foreach (var houseModel in _gameData.Houses)
            {
                Houses.Add(houseModel.Code, houseModel);
            }

            foreach (var orxModel in _gameData.Orxes)
            {
                Orxes.Add(orxModel.Code, orxModel);
            }

            foreach (var warriorModel in _gameData.Warriors)
            {
                Warriors.Add(warriorModel.Code, warriorModel);
            }

            foreach (var runeModel in _gameData.Runes)
            {
                Runes.Add(runeModel.Code, runeModel);
            }

            foreach (var campaignModel in _gameData.Campaigns)
            {
                Campaigns.Add(campaignModel.Code, campaignModel);
            }

            foreach (var missionModel in _gameData.Missions)
            {
                Missions.Add(missionModel.Code, missionModel);
            }

            foreach (var missionTypeModel in _gameData.MissionTypes)
            {
                MissionTypes.Add(missionTypeModel.Code, missionTypeModel);
            }

            foreach (var tooltipsModel in _gameData.Tooltips)
            {
                Tooltips.Add(tooltipsModel.Code, tooltipsModel);
            }

            foreach (var castleLevelModel in _gameData.CastleLevels)
            {
                CastleLevels.Add(castleLevelModel.Code, castleLevelModel);
            }

            foreach (var step in _gameData.TutorialSteps)
            {
                TutorialSteps.Add(step.Code, step);
            }

            Settings = _gameData.Settings;
            watch.Stop();
            // The stopwatch always runs, but the time is printed only when LogInfo is set on the
            // instance that did the loading.
            if (LogInfo)
            {
                var elapsed = watch.ElapsedMilliseconds;
                Debug.Log($"Loading... Game Data... {elapsed} ms passed");
            }
        }
    }
}
