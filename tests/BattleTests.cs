using System.Linq;
using Core;
using Core.Enums;
using PlayerData;
using Player;
using SceneMain;
using SceneMain.Prefabs;
using SceneTutorial;
using UnityEngine;
using Xunit;
using static Tests.BattleGame;

namespace Tests
{
    public class BattleTests
    {
        [Fact]
        public void MissionStartsWithMapHandGoldObjectivesAndTutorial()
        {
            var player = Start(tutorial: true);

            Assert.Equal(13 * 13, Main.TileController.Items.Count);
            Assert.Single(Main.Stage.Castles);
            Assert.Equal(Utils.GameDataManager.Settings.StartHandCount, Main.HandController.Items.Count);
            Assert.Equal(Utils.GameDataManager.Settings.StartGold, Main.GoldController.CurrentGold);
            Assert.Equal(2, Main.ObjectiveController.Objectives.Count);
            Assert.NotNull(GamePlayer.Find("WaveScreenIndicator"));
            var tutorial = (TutorialController)GamePlayer.Find("TutorialController");
            player.Run("click TutorialController.Next_onClick");
            player.Run("click TutorialController.Close_onClick");

            Assert.False(tutorial.gameObject.activeSelf);
            Assert.True(PlayerDataManager.Player.IsTutorialHidden);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void HoverShowsSuitableCellsAndDragConfirmSettlesTile()
        {
            var player = Start();
            var card = Card(player, "field");
            player.Run($"click HandCardPrefab.Event_OnMouseOver {card}");
            Assert.Equal(TilePrefab.Mode.Suitable, Main.TileController.Items[new Point(1, -2)].CurrentMode);

            var gold = Main.GoldController.CurrentGold;
            Drag(player, card, 1, -2);
            player.Run($"click TilePrefab.OnClick_Rotate {Tile(1, -2)}");
            player.Run($"click TilePrefab.OnClick_Confirm {Tile(1, -2)}");

            Assert.Equal(TilePrefab.Mode.Settled, Main.TileController.Items[new Point(1, -2)].CurrentMode);
            Assert.Equal(gold - 1, Main.GoldController.CurrentGold);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }


        [Fact]
        public void TwoCastleEndsCloseANewCastleWithTowers()
        {
            var player = Start();
            var towers = Main.TowerController.Towers.Count;
            Drag(player, Card(player, "castle_end"), 2, 0);
            player.Run($"click TilePrefab.OnClick_Rotate {Tile(2, 0)}");
            player.Run($"click TilePrefab.OnClick_Confirm {Tile(2, 0)}");
            Drag(player, Card(player, "castle_end"), 3, 0);

            Assert.Equal(2, Main.Stage.Castles.Count);
            Assert.Equal(2, Main.CastleController.Castles.Count);
            Assert.True(Main.TowerController.Towers.Count > towers);
            Assert.False(Main.TileController.Items[new Point(4, 0)].Fog.gameObject.activeSelf);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void GoldAndCardsComeOnTheClockAndHandResets()
        {
            var player = Start();
            Place(player, "gold_mine", 2, 0);
            var gold = Main.GoldController.CurrentGold;
            var hand = Main.Stage.HandCards.Count;
            player.Run("wait 21");
            Assert.True(Main.GoldController.CurrentGold > gold);
            Assert.Equal(hand + 1, Main.Stage.HandCards.Count);

            var before = Main.Stage.HandCards.ToList();
            player.Run("click PhaseClockComponent.OnClick_ResetHand");
            Assert.NotEqual(before, Main.Stage.HandCards);
            player.Run("press F12");
            player.Run("click GoldToCardsComponent.OnClick_ConverGoldToCards");
            Assert.True(Main.GoldController.CurrentOverload > 0);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void DeckAndDiscardWindowsOpenAndClose()
        {
            var player = Start();
            Place(player, "field", 2, 0);
            player.Run("click DeckButton");
            var window = Main.GetComponentInParent<SceneStateController>().GetComponentInChildren<SceneMain.Windows.ShowCardsWindow>(true);
            Assert.True(window.gameObject.activeSelf);
            player.Run("click CloseCardsButton");
            Assert.False(window.gameObject.activeSelf);
            player.Run("click DiscardButton");
            Assert.True(window.gameObject.activeSelf);
            player.Run("click CloseCardsButton");
            Assert.Equal(1f, Main.GameSpeed);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void TileNextToVaultOffersCardsAndTheChosenOneJoinsTheHand()
        {
            var player = Start();
            Place(player, "field", 1, -2);
            var window = Main.WindowController.CardSelectWindow;
            Assert.True(window.gameObject.activeSelf);
            var hand = Main.Stage.HandCards.Count;
            player.Run($"click CardButton {Index("CardButton", c => c.GetComponentInParent<SceneMain.Windows.CardSelectWindow>() != null)}");
            player.Run("wait 3");
            Assert.False(window.gameObject.activeSelf);
            Assert.Equal(hand + 1, Main.Stage.HandCards.Count);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void RunesRaiseTheCastleAndACardIsTradedAtTheMarket()
        {
            var player = Start();
            var castle = Main.Stage.Castles.Values.Single();
            for (var i = 0; i < 2; i++)
            {
                var card = Card(player, "rune_stone");
                player.Run($"click HandCardPrefab.Event_OnMouseOver {card}");
                player.Run($"click HandCardPrefab.Event_BeginDrag {card}");
                player.Run("point CastlePart2DPrefab 0");
                player.Run("wait 0.1");
                player.Run($"click HandCardPrefab.Event_EndDrag {card}");
                player.Run("wait 1");
            }
            Assert.Equal(2, castle.CastleLevel);

            Place(player, "market", 2, 0);
            player.Run("wait 0.5");
            var traded = Main.Stage.HandCards.First(g => Main.Stage.MissionCards[g].CardModel.Code != "curse_rot");
            var card2 = Index("HandCardPrefab", c => ((HandCardPrefab)c).Guid == traded);
            var hand = Main.Stage.HandCards.Count;
            player.Run($"click HandCardPrefab.Event_OnMouseOver {card2}");
            player.Run($"click HandCardPrefab.Event_BeginDrag {card2}");
            player.Run($"point BuildingPrefab {Index("BuildingPrefab", c => ((BuildingPrefab)c).Building.Model.HouseCode == "house_market")}");
            player.Run("wait 0.1");
            player.Run($"click HandCardPrefab.Event_EndDrag {card2}");
            player.Run("wait 3");
            Assert.Contains(traded, Main.Stage.DiscardedCards);
            Assert.Equal(hand, Main.Stage.HandCards.Count);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void InfoWindowsOpenAndRepairCostsGold()
        {
            var player = Start();
            player.Run("click OnMouseDownClick 0");
            Assert.True(Main.WindowController.CastlePartUpgradeWindow.gameObject.activeSelf);
            var wall = Main.CastleController.CastleParts2D.Values.First().Wall.AimComponent;
            wall.AddDamage(wall.CurrentHealth + 1);
            player.Run("wait 0.1");
            var gold = Main.GoldController.CurrentGold;
            player.Run("click SelectButtonPrefab");
            player.Run("click CastleUpgradeWindow.OnClick_Restore");
            Assert.Equal(gold - 1, Main.GoldController.CurrentGold);

            Place(player, "gold_mine", 2, 0);
            player.Run("wait 0.5");
            player.Run($"click OnMouseDownClick {Index("OnMouseDownClick", c => c.GetComponentInParent<BuildingPrefab>()?.Building.Model.HouseCode == "house_mine")}");
            Assert.True(GamePlayer.Find("BuildingInfoWindow").gameObject.activeSelf);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void SpellPlacesACampAndSpeedPauseTooltipsAndNightWork()
        {
            var player = Start();
            Place(player, "field", 2, 0);
            Drag(player, Card(player, "militia"), 2, 0);
            player.Run("wait 0.5");
            Assert.Single(Main.DefendersAI.Camps);
            player.Run("click CampPrefab.OnClick_Select");
            Assert.NotNull(GamePlayer.Find("CampInfoWindow"));

            player.Run("click SpeedX2");
            Assert.Equal(Utils.GameDataManager.Settings.GameSpeedX2, Main.GameSpeed);
            player.Run("press Space");
            Assert.Equal(Utils.GameDataManager.Settings.GameSpeedPause, Main.GameSpeed);
            player.Run("press Alpha1");
            Assert.Equal(Utils.GameDataManager.Settings.GameSpeedX1, Main.GameSpeed);
            player.Run("press Escape");
            Assert.True(SceneStateController.Instance.Settings.activeSelf);
            Assert.Equal(Utils.GameDataManager.Settings.GameSpeedStop, Main.GameSpeed);
            player.Run("press Escape");
            Assert.Equal(Utils.GameDataManager.Settings.GameSpeedX1, Main.GameSpeed);

            player.Run($"click HandCardPrefab.Event_OnMouseOver {Card(player, "castle_end")}");
            player.Run("wait 2");
            Assert.NotNull(GamePlayer.Find("TooltipsWindow"));
            for (var i = 0; i < 200 && TimeController.WorldTimeState != WorldTimeState.Night; i++)
                player.Run("wait 0.25");
            Assert.Equal(WorldTimeState.Night, TimeController.WorldTimeState);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }
    }
}
