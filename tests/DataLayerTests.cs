/*
 * Checks the data layer without a battle. The constructor calls TestGame.LoadData before each
 * test; the tests then read game data and maps, switch languages, and move the player through
 * PlayerService, checking what LocalStorage reads back.
 */
using System.Linq;
using Core;
using Core.DataAccess;
using GameData;
using LocalizationData;
using PlayerData;
using Utils;
using Xunit;

namespace Tests
{
    public class DataLayerTests
    {
        public DataLayerTests()
        {
            TestGame.LoadData();
        }

        [Fact]
        public void GameDataAndEveryMissionMapLoad()
        {
            Assert.NotNull(GameDataManager.Settings);
            Assert.Contains(GameDataManager.Settings.MainCampaignCode, GameDataManager.Campaigns.Keys);
            // Every map named by any mission must load under its own code and contain a start tile
            // at (0,0).
            foreach (var mapCode in GameDataManager.Missions.Values.SelectMany(x => x.Maps))
            {
                var map = YamlLoader.LoadFromDirectory<MapModel>(mapCode, GameDataManager.Maps, "Maps");
                Assert.Equal(mapCode, map.Code);
                Assert.Contains(map.StartTiles, x => x.Point == new Point(0, 0));
            }
        }

        [Fact]
        public void LoadLanguageSwitchesTranslations()
        {
            // Switching to ru must change the translation, and switching back to en must restore
            // it. Translate returns an unknown key as the key itself.
            var english = LocalizationDataManager.Translate("New_Game");
            LocalizationDataManager.LoadLanguage("ru");
            var russian = LocalizationDataManager.Translate("New_Game");
            LocalizationDataManager.LoadLanguage("en");

            Assert.NotEqual(english, russian);
            Assert.Equal(english, LocalizationDataManager.Translate("New_Game"));
            Assert.Equal("no_such_key", LocalizationDataManager.Translate("no_such_key"));
        }

        [Fact]
        public void CampaignMissionIsFinishedAndSaved()
        {
            PlayerService.StartCampaign();
            var campaign = PlayerDataManager.Player.CurrentCampaign;
            var model = GameDataManager.Campaigns[GameDataManager.Settings.MainCampaignCode];
            Assert.Equal(model.MissionsTotalCount, campaign.Missions.Count);

            var mission = campaign.Missions.First();
            // StartMission must point CurrentMapCode at the mission's map. FinishMission must save
            // the mission as passed and clear CurrentMissionCode on the stored player.
            PlayerService.StartMission(mission.MissionCode);
            Assert.Equal(mission.MapCode, campaign.CurrentMapCode);
            PlayerService.FinishMission();

            var saved = LocalStorage.LoadPlayer();
            Assert.True(saved.CurrentCampaign.Missions.First(x => x.MissionCode == mission.MissionCode).IsPassed);
            Assert.Null(saved.CurrentCampaign.CurrentMissionCode);
        }

        [Fact]
        public void CampaignFinishesOnlyWhenTheLastStageIsPassed()
        {
            PlayerService.StartCampaign();
            var campaign = PlayerDataManager.Player.CurrentCampaign;
            var lastStage = campaign.Missions.Max(x => x.StageNumber);
            Assert.False(PlayerService.TryFinishCampaign());

            // Marking only the last stage's missions as passed is enough for TryFinishCampaign to
            // succeed. After that, the saved player has no current campaign.
            foreach (var mission in campaign.Missions.Where(x => x.StageNumber == lastStage))
            {
                mission.IsPassed = true;
            }

            Assert.True(PlayerService.TryFinishCampaign());
            Assert.Null(LocalStorage.LoadPlayer().CurrentCampaign);
        }

        [Fact]
        public void ClearPlayerForgetsTheSavedPlayer()
        {
            // ClearPlayer must remove the stored player and leave the in-memory player with no
            // language, even one set just before.
            PlayerService.SetLanguage("de");
            PlayerService.ClearPlayer();
            Assert.Null(LocalStorage.LoadPlayer());
            Assert.Null(PlayerDataManager.Player.SelectedLanguageCode);
        }
    }
}
