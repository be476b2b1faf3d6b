/*
 * Tests for the start scenes: the logo, the menu, the faction menu, settings, the level select and
 * the lobby. Each is driven by GamePlayer commands such as clicks on handler names, key holds and
 * timed waits. StartAt loads the game and localization data, clears the player, and writes the
 * private static _startScene so scene 0 opens on the chosen screen. Run fails the test if the
 * engine recorded any exception, and Screen reads the current scene state for the assertions. The
 * game's state is static, and the assembly turns off test parallelization, so these tests run one
 * at a time and rely on this reset before each start.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Core.Enums;
using LocalizationData;
using Player;
using PlayerData;
using SceneMain;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        /// <summary>
        /// xUnit makes a new class instance per test, so each test gets a fresh player. Its output
        /// goes to TextWriter.Null, which discards anything written to it.
        /// </summary>
        readonly GamePlayer _player = new GamePlayer(TextWriter.Null);

        /// <summary>Scene 0 as the player loads it, opening on the given screen, for a player with no saved data.</summary>
        void StartAt(SceneState screen)
        {
            TestGame.LoadData();
            // The player is cleared so no campaign or language saved by an earlier test affects
            // this start.
            PlayerService.ClearPlayer();
            typeof(SceneStateController).GetField("_startScene", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, screen);
            // Start receives null rather than a scene name; the screen comes from _startScene set
            // just above.
            _player.Start(null);
        }

        void Run(params string[] commands)
        {
            foreach (var command in commands)
                _player.Run(command);
            Assert.Empty(Engine.Exceptions);
        }

        static SceneState Screen => SceneStateController.Instance.CurrentScene;

        [Fact]
        public void TheLogoGivesWayToTheMenu()
        {
            StartAt(SceneState.Logo);
            Assert.Equal(SceneState.Logo, Screen);
            // The wait is the logo delay plus 1.5 seconds of margin. For example, a 3-second delay
            // gives "wait 4.5".
            Run("wait " + (GameDataManager.Settings.LogoViewDelaySec + 1.5f));
            Assert.Equal(SceneState.Menu, Screen);
        }

        [Fact]
        public void NewGameLeadsToTheLevelSelectWhereAMissionClickStartsIt()
        {
            StartAt(SceneState.Menu);
            // The 1.5-second waits after clicks here give the screen transition time to finish
            // before the state is read.
            Run("click ButtonEvents.NewGame_Click", "wait 1.5");
            Assert.Equal(SceneState.SelectLevel, Screen);

            // Pressing and releasing the mouse while pointing at the first MissionCase acts as a
            // click on that mission.
            Run("point MissionCase 0", "hold Mouse0", "release Mouse0", "wait 1.5");
            var campaign = PlayerDataManager.Player.CurrentCampaign;
            Assert.Equal(SceneState.Main, Screen);
            // The mission that starts must be the one at stage 0, place 0 of the current campaign.
            Assert.Equal(campaign.Missions.First(x => x.StageNumber == 0 && x.PlaceNumber == 0).MissionCode, campaign.CurrentMissionCode);
        }

        [Fact]
        public void TheFactionMenuBeginsTheCampaign()
        {
            StartAt(SceneState.Menu);
            Run("click ButtonEvents.FractionMenu_Click", "wait 1.5", "click Fraction1Button");
            var buttons = ((FractionMenu)GamePlayer.Find("FractionMenu")).FractionButtons;
            // Each button's parent x position is compared: the middle one must sit at 192 and the
            // two outer ones at 128.
            Assert.Equal(new float[] { 128, 192, 128 }, buttons.Select(b => b.transform.parent.localPosition.x));
            Run("click FractionMenu.OnClickBeginCamping", "wait 1.5");
            Assert.Equal(SceneState.SelectLevel, Screen);
            Assert.True(PlayerService.IsCampaignStarted);
        }

        [Fact]
        public void PickingALanguageReloadsSceneZeroInThatLanguage()
        {
            StartAt(SceneState.Menu);
            Run("click ButtonEvents.Settings_Click", "wait 1.5", "click LanguageButton.SelectLanguage_OnClick 1", "wait 1.5");
            // The label is read while the new language is active, before English is loaded back
            // for the comparison.
            var label = GamePlayer.Find("TextLocalizationComponent").GetComponent<Text>().text;
            // Loading "en" makes Translate return the English text, so a differing label shows the
            // scene really reloaded in the other language.
            LocalizationDataManager.LoadLanguage("en");

            Assert.Equal(SceneState.Menu, Screen);
            Assert.Equal("ru", PlayerDataManager.Player.SelectedLanguageCode);
            Assert.NotEqual(LocalizationDataManager.Translate("Settings"), label);
        }

        [Fact]
        public void SettingsOpenOverTheMenuAndCloseBackToIt()
        {
            StartAt(SceneState.Menu);
            Run("click ButtonEvents.Settings_Click", "wait 1.5");
            Assert.True(SceneStateController.Instance.Settings.activeSelf);
            Run("click OptionsController.Close_onClick", "wait 1.5");
            Assert.False(SceneStateController.Instance.Settings.activeSelf);
            Assert.True(SceneStateController.Instance.Menu.activeSelf);
        }

        [Fact]
        public void TheLanguageDropdownAndRestartReloadSceneZeroInThatLanguage()
        {
            StartAt(SceneState.Menu);
            // Choosing dropdown entry 2 must change the save button to the translated
            // "Restart_Save" text before the restart is clicked.
            Run("click ButtonEvents.Settings_Click", "wait 1.5", "choose LanguageSelector 2");
            Assert.Equal(LocalizationDataManager.Translate("Restart_Save"), ((OptionsController)GamePlayer.Find("OptionsController")).SaveButtonText.text);
            Run("click OptionsController.Restart_onClick", "wait 1.5");
            var label = GamePlayer.Find("TextLocalizationComponent").GetComponent<Text>().text;
            LocalizationDataManager.LoadLanguage("en");

            // The language is read back from LocalStorage, so it must have been written to disk,
            // not just held in memory.
            Assert.Equal("de", Core.DataAccess.LocalStorage.LoadPlayer().SelectedLanguageCode);
            Assert.NotEqual(LocalizationDataManager.Translate("Settings"), label);
        }

        [Fact]
        public void TheLevelSelectCameraPansUpToItsBound()
        {
            StartAt(SceneState.Menu);
            Run("click ButtonEvents.NewGame_Click", "wait 1.5", "hold W", "wait 3", "release W");
            var camera = (CameraSelectMenu)GamePlayer.Find("CameraSelectMenu");
            // After three seconds of W, the camera must have reached its upper bound, within 0.2
            // units, without going past it.
            Assert.InRange(camera.transform.position.y, camera.MaxVerticalPosition - 0.2f, camera.MaxVerticalPosition);
        }

        [Fact]
        public void ASavedCampaignIsLoadedAtTheNextStart()
        {
            StartAt(SceneState.Menu);
            Run("click ButtonEvents.NewGame_Click", "wait 1.5");
            // Both private statics are reset: the cached player becomes null, and the start screen
            // is set to Menu again. The next start then has to read the campaign saved by New Game
            // from storage.
            typeof(PlayerDataManager).GetField("_player", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(SceneStateController).GetField("_startScene", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, SceneState.Menu);
            _player.Start(null);
            Run("wait 0.1");
            // The start button reads "Continue" only if the saved campaign was found.
            Assert.Equal(LocalizationDataManager.Translate("Continue"), GamePlayer.Find("StartButtonText").GetComponent<Text>().text);
        }

        [Fact]
        public void AbandonRunGoesBackToTheMenuWithNoCampaign()
        {
            StartAt(SceneState.Menu);
            Run("click ButtonEvents.NewGame_Click", "wait 1.5", "click SelectMenuController.AbandonRun_Click", "wait 1.5");
            Assert.Equal(SceneState.Menu, Screen);
            Assert.False(PlayerService.IsCampaignStarted);
        }

        [Fact]
        public void APassedMissionOfTheLastStageKeepsTheLevelSelectWorking()
        {
            StartAt(SceneState.Menu);
            PlayerService.StartCampaign();
            var missions = PlayerDataManager.Player.CurrentCampaign.Missions;
            // Only missions of the highest stage are marked passed, and every other mission is
            // marked not passed. With stages 0 to 2, only stage 2 counts as passed.
            missions.ForEach(x => x.IsPassed = x.StageNumber == missions.Max(m => m.StageNumber));
            Run("click ButtonEvents.NewGame_Click", "wait 1.5");
            Assert.Equal(SceneState.SelectLevel, Screen);
        }

        [Fact]
        public void AMissionListedInTwoStagesIsPlacedOnce()
        {
            StartAt(SceneState.Menu);
            // Mission m2 appears in both stages. Building the campaign must still produce exactly
            // one m2 entry, and the level select must open on it without error.
            GameDataManager.Campaigns["shared"] = new GameData.CampaignModel {
                Code = "shared", StartDeckCode = "starter", MissionsTotalCount = 3,
                Stages = new[] {
                    new GameData.CampaignStageModel { Code = "s1", Places = "0,1", MissionsMinCount = 0, Missions = new[] { "m2" } },
                    new GameData.CampaignStageModel { Code = "s2", Places = "0", MissionsMinCount = 1, Missions = new[] { "m1", "m2" } },
                },
            };
            PlayerService.StartCampaign("shared");
            Run("click ButtonEvents.NewGame_Click", "wait 1.5");
            Assert.Equal(SceneState.SelectLevel, Screen);
            Assert.Single(PlayerDataManager.Player.CurrentCampaign.Missions, x => x.MissionCode == "m2");
        }

        [Fact]
        public void ThePlayerDataPanelStartsAndResetsTheCampaign()
        {
            StartAt(SceneState.Menu);
            // F11 brings up a debug panel whose IMGUI buttons are pressed by their labels; the
            // same buttons start and reset the campaign.
            Run("press F11", "gui Start Campaign", "wait 1.5");
            Assert.True(PlayerService.IsCampaignStarted);
            Run("gui Reset All", "press F11");
            Assert.False(PlayerService.IsCampaignStarted);
        }

        [Fact]
        public void TheLobbyStartsMissionOneInTheMainScene()
        {
            TestGame.LoadData();
            PlayerService.ClearPlayer();
            _player.Start("Lobby");
            // The lobby's Start and Select Mission 1 handlers must end in scene index 0 with a
            // campaign started.
            Run("click LobbyController.OnCLick_Start", "wait 3", "click LobbyController.OnCLick_SelectMission1", "wait 3");
            Assert.True(PlayerService.IsCampaignStarted);
            Assert.Equal(0, Engine.ActiveSceneIndex);
        }

        [Fact]
        public void TheLobbyContinuesAStartedCampaign()
        {
            TestGame.LoadData();
            PlayerService.ClearPlayer();
            PlayerService.StartCampaign();
            _player.Start("Lobby");
            // Continuing from the lobby gets a longer 10-second wait before the active scene index
            // is checked.
            Run("click LobbyController.OnCLick_Continue", "wait 10");
            Assert.Equal(0, Engine.ActiveSceneIndex);
        }
    }
}
