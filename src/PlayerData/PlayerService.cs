/*
 * Changes the player's campaign, language and tutorial state on PlayerDataManager.Player and
 * writes the result with LocalStorage.SavePlayer. StartCampaign rolls a fresh mission list from a
 * campaign definition; StartMission then selects one of those missions, FinishMission marks it
 * passed, and TryFinishCampaign clears the campaign once every mission of the last stage is
 * passed. StartMission, FinishMission and IsLastStagePassed read CurrentCampaign directly, so they
 * need an active campaign.
 */
using System.Collections.Generic;
using System.Linq;
using PlayerData.Models;
using Utils;

namespace PlayerData
{
    public static class PlayerService
    {
        public static bool IsCampaignStarted { get { return PlayerDataManager.Player.CurrentCampaign != null; } }

        public static void StartDemoCampaign() {
            StartCampaign(GameDataManager.Settings.TestCampaignCode);
        }

        /// <summary>
        /// Throws if missionCode is not among the rolled missions; FinishMission later relies on
        /// the CurrentMissionCode set here.
        /// </summary>
        public static void StartMission(string missionCode) {
            var campaign = PlayerDataManager.Player.CurrentCampaign;
            var mission = campaign.Missions.First(x => x.MissionCode == missionCode);
            campaign.CurrentMissionCode = mission.MissionCode;
            campaign.CurrentMapCode = mission.MapCode;
        }

        public static void FinishMission() {
            var campaign = PlayerDataManager.Player.CurrentCampaign;
            // Must follow StartMission; First throws when no rolled mission has the current code.
            var missionCode = campaign.CurrentMissionCode;
            campaign.Missions.First(x => x.MissionCode == missionCode).IsPassed = true;
            campaign.CurrentMissionCode = null;
            campaign.CurrentMapCode = null;
            Core.DataAccess.LocalStorage.SavePlayer(PlayerDataManager.Player);
        }

        public static void StartCampaign(string campaignCode = null) {
            // A null code falls back to the main campaign; ToList copies the start deck, so
            // changes to the deck do not alter the card pack.
            var campaignModel = GameDataManager.Campaigns[ campaignCode ?? GameDataManager.Settings.MainCampaignCode];
            PlayerDataManager.Player.CurrentCampaign = new CurrentCampaign {
                Code = campaignModel.Code,
                CurrentDeck = GameDataManager.CardPacks[campaignModel.StartDeckCode].CardCodes.ToList(),
                Missions = new List<PlayerMission>(),
            };

            // Every mission of every stage in random order, using fresh Guid sort keys; repeated
            // codes stay here until the Distinct in the second pass.
            var shuffledMissionCodes = campaignModel.Stages.SelectMany(x => x.Missions).OrderBy(x => System.Guid.NewGuid()).ToArray();

            var addedMissionCodes = new List<string>();
            var placeNumbers = new Dictionary<string, List<int>>();
            var rnd = new System.Random();

            for (int i = 0; i < campaignModel.Stages.Length; i++) {

                var stage = campaignModel.Stages[i];
                var places =
                    stage.Places.Split(',').OrderBy(x => rnd.Next());
                placeNumbers.Add(stage.Code, places.Select(x => int.Parse(x)).ToList());

                // First pass: each stage gets MissionsMinCount missions in listed order, skipping
                // codes already used; First throws if the stage runs out of unused missions or of
                // places.
                for (int j = 0; j < stage.MissionsMinCount; j++) {

                    var missionCode = stage.Missions.First(x => !addedMissionCodes.Contains(x));

                    // The first shuffled place is taken and then removed, so each place is handed
                    // out at most once per stage.
                    var placeNumber = placeNumbers[stage.Code].First();
                    var mapCode = GameDataManager.Missions[missionCode].Maps.OrderBy(x => System.Guid.NewGuid()).First();
                    var mission = new PlayerMission {
                        MissionCode = missionCode,
                        MapCode = mapCode,
                        StageNumber = i,
                        PlaceNumber = placeNumber
                    };
                    PlayerDataManager.Player.CurrentCampaign.Missions.Add(mission);

                    placeNumbers[stage.Code].Remove(placeNumber);
                    addedMissionCodes.Add(missionCode);
                }
            }

            // Second pass: tops up to MissionsTotalCount with random leftovers; for example, two
            // stages with a minimum of 1 each and a total of 3 get one more random unused mission.
            if (campaignModel.MissionsTotalCount > addedMissionCodes.Count) {
                var allMissionCodes = shuffledMissionCodes.Where(x => !addedMissionCodes.Contains(x)).Distinct().ToArray();

                foreach (var missionCode in allMissionCodes) {

                    var missionModel = GameDataManager.Missions[missionCode];
                    // A code listed by several stages always goes to the first stage that lists
                    // it.
                    var stage = campaignModel.Stages.First(x => x.Missions.Contains(missionCode));
                    // A full stage is skipped rather than ending the loop, so leftovers from other
                    // stages can still be placed.
                    if (placeNumbers[stage.Code].Count == 0) {
                        continue;
                    }

                    // Stops once the target is met; if the leftovers run out first, the campaign
                    // keeps fewer missions.
                    if (addedMissionCodes.Count == campaignModel.MissionsTotalCount) {
                        break;
                    }

                    var placeNumber = placeNumbers[stage.Code].First();
                    var mapCode = missionModel.Maps.OrderBy(x => System.Guid.NewGuid()).First();
                    // The stage's position in the array, which matches the zero-based StageNumber
                    // used in the first pass.
                    var stageNumber = campaignModel.Stages.ToList().FindIndex(x => x.Code == stage.Code);
                    var mission = new PlayerMission {
                        MissionCode = missionModel.Code,
                        MapCode = mapCode,
                        StageNumber = stageNumber,
                        PlaceNumber = placeNumber
                    };
                    PlayerDataManager.Player.CurrentCampaign.Missions.Add(mission);

                    placeNumbers[stage.Code].Remove(placeNumber);
                    addedMissionCodes.Add(missionModel.Code);
                }
            }

            Core.DataAccess.LocalStorage.SavePlayer(PlayerDataManager.Player);
        }

        /// <summary>
        /// Resets the in-memory player, then clears its stored copy.
        /// </summary>
        public static void ClearPlayer() {
            PlayerDataManager.ResetPlayer();
            Core.DataAccess.LocalStorage.ClearPlayer();
        }

        public static void ClearCampaign() {
            PlayerDataManager.Player.CurrentCampaign = null;
            Core.DataAccess.LocalStorage.SavePlayer(PlayerDataManager.Player);
        }

        public static bool TryFinishCampaign() {
            // Clears and saves only when the last stage is done; otherwise nothing changes.
            if (IsLastStagePassed()) {
                PlayerDataManager.Player.CurrentCampaign = null;
                Core.DataAccess.LocalStorage.SavePlayer(PlayerDataManager.Player);
                return true;
            }
            return false;
        }

        public static void SetLanguage(string languageCode) {
            PlayerDataManager.Player.SelectedLanguageCode = languageCode;
            Core.DataAccess.LocalStorage.SavePlayer(PlayerDataManager.Player);
        }

        public static void HideTutorial() {
            PlayerDataManager.Player.IsTutorialHidden = true;
            Core.DataAccess.LocalStorage.SavePlayer(PlayerDataManager.Player);
        }

        private static bool IsLastStagePassed() {
            var campaign = PlayerDataManager.Player.CurrentCampaign;
            var campaignModel = GameDataManager.Campaigns[campaign.Code];
            int stageCount = campaignModel.Stages.Length;
            // StageNumber is zero-based, so the last stage is stageCount - 1; All returns true
            // when that stage has no missions.
            var lastMissions = campaign.Missions.Where(x => x.StageNumber == (stageCount - 1));
            return lastMissions.All(x => x.IsPassed);
        }
    }
}
