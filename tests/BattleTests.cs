/*
 * Drives whole battle scenes through a scripted player. Each test calls Start to load a mission,
 * then sends text commands (click, point, mouse, press, hold, release, wait) through player.Run,
 * and checks the controllers reached from Main and the Stage they share. Card, Tile, Drag, Place,
 * Index and ShownCards come from the statically imported BattleGame and turn card codes or map
 * coordinates into the indexes those commands take. Most tests end by asserting that
 * UnityEngine.Engine.Exceptions is empty, so a handler that throws during the run fails the test;
 * one test instead expects exactly one such exception.
 */
using System.Linq;
using Core;
using Core.Enums;
using PlayerData;
using Player;
using SceneMain;
using SceneMain.Prefabs;
using SceneTutorial;
using LocalizationData;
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
            // Asks Start for the tutorial, so its overlay can be stepped through and skipped
            // further down.
            var player = Start(tutorial: true);

            // The freshly loaded map must hold 13 × 13 = 169 tile slots, one castle, the
            // configured starting hand and gold, two objectives and one wave indicator.
            Assert.Equal(13 * 13, Main.TileController.Items.Count);
            Assert.Single(Main.Stage.Castles);
            Assert.Equal(Utils.GameDataManager.Settings.StartHandCount, Main.HandController.Items.Count);
            Assert.Equal(Utils.GameDataManager.Settings.StartGold, Main.GoldController.CurrentGold);
            Assert.Equal(2, Main.ObjectiveController.Objectives.Count);
            Assert.Single(Main.WaveScreenIndicatorController.Indicators);
            // The tutorial text is captured before NextButton so the next check can tell that the
            // step changed. SkipButton must then hide the overlay and mark the tutorial as hidden
            // on the player data.
            var tutorial = (TutorialController)GamePlayer.Find("TutorialController");
            var step = tutorial.Description.text;
            player.Run("click NextButton");
            Assert.NotEqual(step, tutorial.Description.text);
            player.Run("click SkipButton");

            Assert.False(tutorial.gameObject.activeSelf);
            Assert.True(PlayerDataManager.Player.IsTutorialHidden);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void HoverShowsSuitableCellsAndDragConfirmSettlesTile()
        {
            var player = Start();
            var card = Card(player, "field");
            var held = (HandCardPrefab)GamePlayer.Find("HandCardPrefab", card);
            // The first drag passes over tile (2,0), then moves the pointer to screen point
            // (10,10) before it ends. The check after it is that the held card's image takes
            // raycasts again once the drag is over.
            player.Run($"click HandCardPrefab.Event_OnMouseOver {card}");
            player.Run($"click HandCardPrefab.Event_BeginDrag {card}");
            player.Run($"point TilePrefab {Tile(2, 0)}");
            player.Run("wait 0.1");
            player.Run("mouse 10 10");
            player.Run("wait 0.1");
            player.Run($"click HandCardPrefab.Event_EndDrag {card}");
            Assert.True(held.ButtonImage.raycastTarget);

            // A village is dragged to (2,0) and turned once. Between the turn and the confirm, the
            // draft building on that tile must carry exactly one PolygonCollider2D.
            Drag(player, Card(player, "village"), 2, 0);
            player.Run($"click TilePrefab.OnClick_Rotate {Tile(2, 0)}");
            player.Run("wait 0.1");
            Assert.Single(Main.TileController.Items[new Point(2, 0)].GetComponentInChildren<BuildingDraftPrefab>().GetComponents<PolygonCollider2D>());
            player.Run($"click TilePrefab.OnClick_Confirm {Tile(2, 0)}");
            player.Run("wait 1");

            // The shown hand size is sampled before hovering a new field card. While the card is
            // hovered, tile (1,-2) must be marked Suitable.
            card = Card(player, "field");
            var hand = ShownCards;
            player.Run($"click HandCardPrefab.Event_OnMouseOver {card}");
            Assert.Equal(TilePrefab.Mode.Suitable, Main.TileController.Items[new Point(1, -2)].CurrentMode);

            // Confirming the field at (1,-2) must settle the tile, cost exactly one gold and,
            // after a second's wait, leave one card fewer shown in the hand.
            var gold = Main.GoldController.CurrentGold;
            Drag(player, card, 1, -2);
            player.Run($"click TilePrefab.OnClick_Rotate {Tile(1, -2)}");
            player.Run($"click TilePrefab.OnClick_Confirm {Tile(1, -2)}");

            Assert.Equal(TilePrefab.Mode.Settled, Main.TileController.Items[new Point(1, -2)].CurrentMode);
            Assert.Equal(gold - 1, Main.GoldController.CurrentGold);
            player.Run("wait 1");
            Assert.Equal(hand - 1, ShownCards);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }


        [Fact]
        public void TwoCastleEndsCloseANewCastleWithTowers()
        {
            // Only the first castle_end at (2,0) is turned and confirmed before the second is
            // dragged to (3,0). The checks expect two castles in both Stage and CastleController,
            // more towers than at the start, and the fog on the slot (4,0) next to the new tile
            // switched off.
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
            // Gold and hand size are sampled only after five seconds. The 20-second span that
            // follows must then add exactly 4 gold and show one more card.
            Place(player, "gold_mine", 2, 0);
            player.Run("wait 5");
            var gold = Main.GoldController.CurrentGold;
            var hand = Main.Stage.HandCards.Count;
            player.Run("wait 20");
            Assert.Equal(gold + 4, Main.GoldController.CurrentGold);
            Assert.Equal(hand + 1, ShownCards);

            // ResetHand and the F12 key must each change the hand's card list. After F12 the shown
            // cards must again match the stage's hand count.
            var before = Main.Stage.HandCards.ToList();
            player.Run("click PhaseClockComponent.OnClick_ResetHand");
            Assert.NotEqual(before, Main.Stage.HandCards);
            before = Main.Stage.HandCards.ToList();
            player.Run("press F12");
            player.Run("wait 1");
            Assert.NotEqual(before, Main.Stage.HandCards);
            Assert.Equal(Main.Stage.HandCards.Count, ShownCards);
            // Converting gold to cards must leave a positive overload. Adding twice the configured
            // MaxGold then checks that the gold label still reads CurrentGold as text.
            player.Run("click GoldToCardsComponent.OnClick_ConverGoldToCards");
            Assert.True(Main.GoldController.CurrentOverload > 0);
            Main.GoldController.AddGold(Utils.GameDataManager.Settings.MaxGold * 2);
            Assert.Equal(Main.GoldController.CurrentGold.ToString(), Main.GoldController.GoldLabel.text);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void DeckAndDiscardWindowsOpenAndClose()
        {
            var player = Start();
            // Passing true includes inactive children, so the window is found even while it is
            // hidden.
            var window = Main.GetComponentInParent<SceneStateController>().GetComponentInChildren<SceneMain.Windows.ShowCardsWindow>(true);
            // With no card played yet, DiscardButton must leave the window closed. After a field
            // settles at (2,0), both the deck and discard buttons open it, and CloseCardsButton
            // hides it.
            player.Run("click DiscardButton");
            Assert.False(window.gameObject.activeSelf);
            Place(player, "field", 2, 0);
            Assert.Equal(TilePrefab.Mode.Settled, Main.TileController.Items[new Point(2, 0)].CurrentMode);
            player.Run("click DeckButton");
            Assert.True(window.gameObject.activeSelf);
            player.Run("click CloseCardsButton");
            Assert.False(window.gameObject.activeSelf);
            player.Run("click DiscardButton");
            Assert.True(window.gameObject.activeSelf);
            player.Run("click CloseCardsButton");
            // Once the card windows are closed, the game speed must be back at 1.
            Assert.Equal(1f, Main.GameSpeed);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void TileNextToVaultOffersCardsAndTheChosenOneJoinsTheHand()
        {
            var player = Start();
            player.Run("click DeckButton");
            player.Run("click CloseCardsButton");
            // The map holds exactly one vault. Its GameObject is kept in a separate variable
            // because, after the field at (1,-2) opens the vault, Unity's overloaded == makes the
            // destroyed object compare equal to null.
            var vault = Main.BuildingController.Buildings.Values.Single(b => b.Building.Model.Type == BuildingType.Vault);
            var vaultObject = vault.gameObject;
            Place(player, "field", 1, -2);
            var window = Main.WindowController.CardSelectWindow;
            Assert.True(vaultObject == null);
            Assert.DoesNotContain(vault, Main.BuildingController.Buildings.Values);
            Assert.True(window.gameObject.activeSelf);
            // Copying the hand first lets Except pick out the single card that the selection adds.
            var hand = Main.Stage.HandCards.ToList();
            // Index picks the CardButton that sits inside the CardSelectWindow, skipping card
            // buttons in other windows.
            player.Run($"click CardButton {Index("CardButton", c => c.GetComponentInParent<SceneMain.Windows.CardSelectWindow>() != null)}");
            player.Run("wait 3");
            Assert.False(window.gameObject.activeSelf);
            var taken = Main.Stage.HandCards.Except(hand).Single();
            var deck = Main.Stage.DeckCards.Count;
            // AnimatedAddCard with the field code must add one card to the hand and one to the
            // deck once the three-second wait is over.
            Main.AnimatedAddCard("field", Vector3.zero, false);
            player.Run("wait 3");
            Assert.Equal(hand.Count + 1, Main.Stage.HandCards.Count);
            Assert.Equal(deck + 1, Main.Stage.DeckCards.Count);

            // After E is pressed, the discard window must list a card whose model matches the card
            // taken from the vault, looked up through MissionCards.
            player.Run("press E");
            player.Run("click DiscardButton");
            var cards = GamePlayer.Find("ShowCardsWindow").GetComponentsInChildren<CardPrefab>();
            Assert.Contains(cards, c => c.CardModel == Main.Stage.MissionCards[taken].CardModel);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void RunesRaiseTheCastleAndACardIsTradedAtTheMarket()
        {
            var player = Start();
            var castle = Main.Stage.Castles.Values.Single();
            // Each pass drops a rune_stone on the first castle part rather than on a tile. Two
            // passes must raise the castle to level 2.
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
            // The card to trade is the first hand card whose code is not curse_rot. Its on-screen
            // index is then found by matching Guid.
            var traded = Main.Stage.HandCards.First(g => Main.Stage.MissionCards[g].CardModel.Code != "curse_rot");
            var card2 = Index("HandCardPrefab", c => ((HandCardPrefab)c).Guid == traded);
            var hand = Main.Stage.HandCards.Count;
            player.Run($"click HandCardPrefab.Event_OnMouseOver {card2}");
            player.Run($"click HandCardPrefab.Event_BeginDrag {card2}");
            // Dropping the card on the market building trades it. The card must end up in the
            // discard pile while the hand size stays the same.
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
            var part = Main.CastleController.CastleParts2D.Values.First();
            var wall = part.Wall.AimComponent;
            // Half the wall's health is dealt as damage. After Space, the part's health bar must
            // show, and it must hide again within three seconds.
            wall.AddDamage(wall.CurrentHealth / 2);
            player.Run("press Space");
            player.Run("wait 0.1");
            Assert.True(part.DamageView.HealthBar.activeSelf);
            player.Run("wait 3");
            Assert.False(part.DamageView.HealthBar.activeSelf);
            player.Run("press Space");
            // The click on the first OnMouseDownClick must open the castle part upgrade window.
            player.Run("click OnMouseDownClick 0");
            Assert.True(Main.WindowController.CastlePartUpgradeWindow.gameObject.activeSelf);
            // This damage is one more than the wall's remaining health. Restoring it from the
            // window must then cost exactly one gold.
            wall.AddDamage(wall.CurrentHealth + 1);
            player.Run("wait 0.1");
            var gold = Main.GoldController.CurrentGold;
            player.Run("click SelectButtonPrefab");
            player.Run("click CastleUpgradeWindow.OnClick_Restore");
            Assert.Equal(gold - 1, Main.GoldController.CurrentGold);

            Place(player, "gold_mine", 2, 0);
            player.Run("wait 0.5");
            // The mine's info window must begin with full health, 40 of 40.
            player.Run($"click OnMouseDownClick {Index("OnMouseDownClick", c => c.GetComponentInParent<BuildingPrefab>()?.Building.Model.HouseCode == "house_mine")}");
            Assert.StartsWith("Health: 40 / 40", ((SceneMain.Windows.BuildingInfoWindow)GamePlayer.Find("BuildingInfoWindow")).Info.text);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void SpeedButtonsKeysAndTheSettingsOverlaySetTheGameSpeed()
        {
            var player = Start();
            // Each step compares Main.GameSpeed with the configured value for that input: the X2
            // button, Space for pause, key 1 for normal speed.
            player.Run("click SpeedX2");
            Assert.Equal(Utils.GameDataManager.Settings.GameSpeedX2, Main.GameSpeed);
            player.Run("press Space");
            Assert.Equal(Utils.GameDataManager.Settings.GameSpeedPause, Main.GameSpeed);
            player.Run("press Alpha1");
            Assert.Equal(Utils.GameDataManager.Settings.GameSpeedX1, Main.GameSpeed);
            // While Escape's settings overlay is open, the speed stays at GameSpeedStop even when
            // key 2 is pressed. Closing the overlay must leave the speed at X2.
            player.Run("press Escape");
            Assert.True(SceneStateController.Instance.Settings.activeSelf);
            Assert.Equal(Utils.GameDataManager.Settings.GameSpeedStop, Main.GameSpeed);
            player.Run("press Alpha2");
            Assert.Equal(Utils.GameDataManager.Settings.GameSpeedStop, Main.GameSpeed);
            player.Run("press Escape");
            Assert.Equal(Utils.GameDataManager.Settings.GameSpeedX2, Main.GameSpeed);
            player.Run("press Alpha1");
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void TheSettingsMenuButtonLeavesTheBattleForTheMenu()
        {
            var player = Start();
            player.Run("press Escape");
            // The overlay's menu button must switch the scene state to Menu within two seconds.
            player.Run("click OptionsController.Menu_onClick");
            player.Run("wait 2");
            Assert.Equal(SceneState.Menu, SceneStateController.Instance.CurrentScene);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void AHandlerThatThrowsIsReportedAndThePlayerGoesOn()
        {
            var player = Start();
            // Confirming at (2,0) before any card has been dragged there throws
            // InvalidOperationException inside the handler. It must be recorded as the only
            // exception, and game time must still advance on the next wait.
            player.Run($"click TilePrefab.OnClick_Confirm {Tile(2, 0)}");
            Assert.IsType<System.InvalidOperationException>(Assert.Single(UnityEngine.Engine.Exceptions));
            var time = MainController.TimeFromStartSec;
            player.Run("wait 1");
            Assert.True(MainController.TimeFromStartSec > time);
        }

        [Fact]
        public void HoveringACardOrTheCoinShowsItsTooltip()
        {
            var player = Start();
            player.Run($"click HandCardPrefab.Event_OnMouseOver {Card(player, "castle_end")}");
            player.Run("wait 2");
            // The expected text is the translation of the first tooltip listed on the castle_end
            // card model. Some active TooltipsWindow must be showing it.
            var tooltip = Utils.GameDataManager.Tooltips[Utils.GameDataManager.Cards["castle_end"].Tooltips[0]];
            Assert.Contains(Object.FindObjectsOfType<TooltipsWindow>(), w => w.gameObject.activeSelf && w.discription.text == LocalizationDataManager.Translate(tooltip.DescriptionTranslation));

            var coin = (ObjectTooltipsWindow)GamePlayer.Find("ObjectTooltipsWindow");
            // Pointing at the coin must open the object tooltip window. Its text must be the
            // translated description of the tooltip named by its TooltipsCode.
            player.Run("point CoinPrefab");
            player.Run("wait 1");
            Assert.True(coin.Window.gameObject.activeInHierarchy);
            Assert.Equal(LocalizationDataManager.Translate(Utils.GameDataManager.Tooltips[coin.TooltipsCode].DescriptionTranslation), coin.Window.discription.text);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void DebugKeysSwitchTheCameraDrawTheGridAndShootAtTheTarget()
        {
            var player = Start();
            // F7 turns the 3D camera on and then off again. F8 must then give one active GridPoint
            // object for every tile slot.
            player.Run("press F7");
            Assert.True(GamePlayer.Find("CameraSwitcher").GetComponent<Utils.Camera.CameraSwitcher>().Camera3D.activeSelf);
            player.Run("press F7");
            Assert.False(GamePlayer.Find("CameraSwitcher").GetComponent<Utils.Camera.CameraSwitcher>().Camera3D.activeSelf);
            player.Run("press F8");
            Assert.Equal(Main.TileController.Items.Count, Engine.ActiveObjects.Count(o => o.name.StartsWith("GridPoint")));

            // The target's position is read before shooting. After Q is held and released, at
            // least one TestBullet must start more than one unit from the target, and all of them
            // must be within one unit after half a second.
            var target = GamePlayer.Find("ShotTesting").GetComponent<ShotTesting>().target.transform.position;
            player.Run("hold Q");
            player.Run("release Q");
            var bullets = Object.FindObjectsOfType<BulletPrefab>().Where(b => b.name.StartsWith("TestBullet")).ToList();
            Assert.Contains(bullets, b => Vector3.Distance(b.transform.position, target) > 1);
            player.Run("wait 0.5");
            Assert.All(bullets, b => Assert.True(Vector3.Distance(b.transform.position, target) < 1));
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }

        [Fact]
        public void DraggingTheMapMovesItWithThePointerOnAWideScreen()
        {
            var player = Start();
            var camera = Main.Camera2DController.Camera;
            var x = camera.transform.position.x;
            // The pointer moves 192 pixels right while Mouse0 is held, and the camera must move
            // left by the same share of the view. For example, at orthographic size 5 on a
            // 1920×1080 screen, the view is 5·2·1920/1080 ≈ 17.78 units wide, so the camera moves
            // about 1.778 units.
            player.Run("mouse 960 540");
            player.Run("hold Mouse0");
            player.Run("mouse 1152 540");
            player.Run("release Mouse0");
            // A tenth of the screen's width is a tenth of the view's width.
            Assert.Equal(x - 0.1f * camera.orthographicSize * 2 * Screen.width / Screen.height, camera.transform.position.x, 3);
        }

        [Fact]
        public void ADestroyedTrailNoLongerFollowsTheGameSpeed()
        {
            var player = Start();
            // A trail is found after Q is pressed. Its time is sampled before its object is
            // destroyed, and after the speed change that time must be unchanged.
            player.Run("press Q");
            var trail = Object.FindObjectOfType<Utils.UtilComponents.TrailSpeedComponent>().GetComponent<TrailRenderer>();
            var time = trail.time;
            Object.Destroy(trail.gameObject);
            player.Run("wait 0.1");
            player.Run("click SpeedX2");
            Assert.Equal(time, trail.time);
        }

        [Fact]
        public void WeatherKeysChangeTheWeather()
        {
            var player = Start();
            // R, T and Y must select rain, snow and clear. Under rain, the weather sound clip must
            // be one of rain's four intensity clips, and clear weather must stop that sound.
            var weather = (WeatherController)GamePlayer.Find("WeatherController");
            var rain = weather.Weathers.Single(w => w.WeatherType == WeatherType.Rain);
            player.Run("press R");
            Assert.Equal(WeatherType.Rain, weather.CurrentWeather);
            Assert.Contains(Main.AudioSFX_Controller.WeatherEffect.clip, new[] { rain.VeryWeakIntensityClip, rain.WeakIntensityClip, rain.NormalIntensityClip, rain.StrongIntensityClip });
            player.Run("press T");
            Assert.Equal(WeatherType.Snow, weather.CurrentWeather);
            player.Run("press Y");
            Assert.Equal(WeatherType.Clear, weather.CurrentWeather);
            Assert.False(Main.AudioSFX_Controller.WeatherEffect.isPlaying);
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }
    }
}
