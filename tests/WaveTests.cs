/*
 * Battle tests for waves, orc movement and attacks, towers, defender camps, and winning or losing
 * a mission. Each test calls BattleGame's Start, optionally with a mission code, which returns the
 * player used for commands. It reads battle state through Main and places cards with the shared
 * Place, Drag, Card, Tile and Index helpers. Waves are forced early by clicking
 * MainController.SpawnCurrentWave, and game time is advanced with waits. Every test ends by
 * asserting that the engine recorded no exceptions, so an error raised mid-battle fails the test
 * even if the other assertions hold.
 */
using System.Linq;
using Core;
using Core.DataAccess;
using Core.Enums;
using Player;
using PlayerData;
using SceneMain;
using SceneMain.Prefabs;
using SceneMain.Prefabs.Units;
using UnityEngine;
using Xunit;
using static Tests.BattleGame;

namespace Tests
{
    /// <summary>The battle's second half: waves, orcs, towers, camps, and the mission's win and loss.</summary>
    public class WaveTests
    {

        /// <summary>
        /// Items can include orcs that are no longer alive, so only those with IsAlive set are
        /// counted.
        /// </summary>
        static int Alive => Main.OrxController.Items.Count(x => x.IsAlive);

        [Fact]
        public void WavesComeOnTheClockOrEarlyWithIndicatorsSoundAndNight()
        {
            var player = Start();
            // Single fails unless the battle shows exactly one wave indicator.
            var indicator = Main.WaveScreenIndicatorController.Indicators.Values.Single();
            player.Run("wait 28");
            // After 28 seconds the first wave must have spawned three orcs, set its indicator to
            // Spawn and started the wave sound.
            Assert.Equal(3, Main.OrxController.Items.Count);
            Assert.Equal(WaveIndicatorState.Spawn, indicator.CurrentState);
            Assert.True(Main.AudioSFX_Controller.WaveStartEffect.isPlaying);

            player.Run("click MainController.SpawnCurrentWave");
            // Forcing the next wave raises the orc count to seven and moves the battle clock to at
            // least 120 seconds, leaving no upcoming wave near.
            Assert.Equal(7, Main.OrxController.Items.Count);
            Assert.True(MainController.TimeFromStartSec >= 120);
            Assert.Empty(Main.GetNearWaves());
            player.Run("wait 3");
            Assert.Equal(WorldTimeState.Night, TimeController.WorldTimeState);
            player.Run("press F1");
            Assert.True(Main.WindowController.WinWindow.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void OrcsWalkAttackBreakWallsAndTheMageCursesTheHand()
        {
            var player = Start(mission: "m3");
            Place(player, "field", 0, 2);
            Place(player, "market", 1, 2);
            // Index returns the position of the BuildingPrefab whose house code is house_market,
            // and Find uses it to pick that building.
            var market = (BuildingPrefab)GamePlayer.Find("BuildingPrefab", Index("BuildingPrefab", c => ((BuildingPrefab)c).Building.Model.HouseCode == "house_market"));
            player.Run("click MainController.SpawnCurrentWave");
            player.Run("click MainController.SpawnCurrentWave");
            var chief = Main.OrxController.Items.First(x => x.Code == "orc_chief");
            var spawn = chief.transform.position;
            // The curse cards are counted before the waves arrive, so an increase after the wait
            // shows that the mage added one.
            var curses = Main.Stage.MissionCards.Values.Count(x => x.CardModel.Code == "curse_rot");
            player.Run("wait 15");

            Assert.True(Vector3.Distance(spawn, chief.transform.position) > 2);
            Assert.Contains(Main.OrxController.Items, x => x.CurrentUnitState == BaseUnitPrefab.UnitState.DealingDamage);
            Assert.Contains(Main.BuildingController.Buildings3D, x => !x.gameObject.activeSelf);
            var mage = (OrxMage)Main.OrxController.Items.First(x => x is OrxMage);
            Assert.True(Main.Stage.MissionCards.Values.Count(x => x.CardModel.Code == "curse_rot") > curses);

            Assert.Equal(BuildingState.Destroyed, market.Building.CurrentState);
            // Once the market is destroyed, its wall health must stay fixed over the next five
            // seconds.
            var health = market.Wall.AimComponent.CurrentHealth;
            player.Run("wait 5");
            Assert.Equal(health, market.Wall.AimComponent.CurrentHealth);
            // Clicking the OnMouseDownClick that belongs to the market opens its info window,
            // where Restore brings the building back.
            player.Run($"click OnMouseDownClick {Index("OnMouseDownClick", c => c.GetComponentInParent<BuildingPrefab>() == market)}");
            player.Run("click BuildingInfoWindow.OnClick_Restore");
            Assert.Equal(BuildingState.Alive, market.Building.CurrentState);

            // Dead or pooled, the mage gives its claimed tile back, and it can be enabled again.
            mage.gameObject.SetActive(false);
            Assert.Empty(Main.AstarOrxController.LockedTiles);
            mage.gameObject.SetActive(true);
            player.Run("wait 1");
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TowersShootArrowsOfTheirLevelAndKillTheWaveAtTripleSpeed()
        {
            var player = Start(mission: "m3");
            var tower = Main.Stage.Towers.Values.First();
            player.Run("click SpeedX3");
            player.Run("click MainController.SpawnCurrentWave");
            var orc = Main.OrxController.Items.First();
            // A test-made damage source with zero cooldown on the orc layer is triggered twice.
            // Health must still fall by exactly one, so the same source cannot hit the same orc
            // twice.
            var oneShot = new GameObject("OneShot").AddComponent<SceneMain.Components.DamageSourceComponent>();
            oneShot.Cooldown = 0;
            oneShot.LayerToHit = LayerMask.GetMask("3D Orx");
            oneShot.transform.position = orc.transform.position;
            var orcHealth = orc.AimComponent.CurrentHealth;
            oneShot.OnTriggerEnter(orc.GetComponent<Collider>());
            oneShot.OnTriggerEnter(orc.GetComponent<Collider>());
            Assert.Equal(orcHealth - 1, orc.AimComponent.CurrentHealth);
            BulletPrefab arrow = null;
            // Polls every 0.1 seconds, up to 100 times (10 seconds of game time), for an active
            // bullet carrying the tower's bullet code. If none appears, arrow stays null and the
            // next assertion throws.
            for (var i = 0; i < 100 && arrow == null; i++)
            {
                player.Run("wait 0.1");
                arrow = Object.FindObjectsOfType<BulletPrefab>().FirstOrDefault(b => b.gameObject.activeSelf && b.Code == tower.BulletCode);
            }

            Assert.Equal(tower.Damage, arrow.DamageSource.Damage);
            player.Run("wait 5");
            // At triple speed, five more seconds must leave no orc alive.
            Assert.Equal(0, Alive);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CampWarriorsGuardFightAreRefilledAndMoved()
        {
            var player = Start();
            Place(player, "field", 2, 0);
            Place(player, "field", 3, 0);
            // Dragging the militia card onto the field at (2,0) creates a camp there, which must
            // hold three warriors.
            Drag(player, Card(player, "militia"), 2, 0);
            player.Run("wait 1");
            var camp = Main.DefendersAI.Camps[new Point(2, 0)];
            Assert.Equal(3, camp.Warriors.Count);

            player.Run("click MainController.SpawnCurrentWave");
            bool alarmed = false, hit = false;
            // Forty polls of 0.25 seconds cover 10 seconds. The |= keeps each flag true once it
            // has been seen: a warrior targeting an orc, or an orc last damaged by a warrior.
            for (var i = 0; i < 40; i++)
            {
                player.Run("wait 0.25");
                alarmed |= camp.Warriors.Any(w => w.AI_target.target != null && w.AI_target.target.GetComponent<OrxPrefab>() != null);
                hit |= Main.OrxController.Items.Any(x => x.AimComponent.LastDamageTransform?.GetComponent<WarriorPrefab>() != null);
            }
            Assert.True(alarmed);
            Assert.True(hit);

            var warrior = camp.Warriors.First(w => w.IsAlive);
            // The 1000 damage kills one warrior, so Restore has something to refill; the check
            // then expects the count of dead warriors back at zero for one gold.
            warrior.AimComponent.AddDamage(1000);
            player.Run("wait 0.5");
            var gold = Main.GoldController.CurrentGold;
            player.Run("click CampPrefab.OnClick_Select");
            player.Run("click CampInfoWindow.OnClick_Restore");
            Assert.Equal(0, camp.GetDeadWarriorCount());
            Assert.Equal(gold - 1, Main.GoldController.CurrentGold);

            player.Run("wait 5");
            player.Run("click CampPrefab.OnClick_Select");
            // Selecting the camp and then the tile at (3,0) moves it. Both the camp's position and
            // the Camps dictionary key must follow.
            player.Run($"click TilePrefab.OnClick_Select {Tile(3, 0)}");
            Assert.Equal(new Point(3, 0), camp.TilePosition);
            Assert.True(Main.DefendersAI.Camps.ContainsKey(new Point(3, 0)));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ClearedWavesBringDayAndTheLastOneWinsTheMission()
        {
            var player = Start();
            player.Run("click MainController.SpawnCurrentWave");
            player.Run("wait 15");
            // Clearing the first wave must bring day back without winning, because another wave
            // remains.
            Assert.Equal(WorldTimeState.Day, TimeController.WorldTimeState);
            Assert.False(Main.WindowController.WinWindow.activeSelf);

            player.Run("click MainController.SpawnCurrentWave");
            player.Run("wait 20");
            Assert.True(Main.WindowController.WinWindow.activeSelf);
            Assert.True(Main.ObjectiveController.Objectives[ObjectiveCode.Wave].CheckPoint.isOn);
            // Read from LocalStorage, so mission m1, the default mission here, must be saved as
            // passed.
            Assert.True(LocalStorage.LoadPlayer().CurrentCampaign.Missions.Single(x => x.MissionCode == "m1").IsPassed);

            player.Run("click Next");
            player.Run("wait 2");
            Assert.Equal(SceneState.SelectLevel, SceneStateController.Instance.CurrentScene);
            // After Next, the level select must offer at least one mission that is set, active and
            // not yet passed.
            Assert.Contains(Object.FindObjectsOfType<MissionCase>(), c => c.IsSet && c.Active && !c.IsPassed);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LosingTheMainCastleLosesAndTheButtonsAndKeysRestartOrLeave()
        {
            var player = Start(mission: "m3");
            player.Run("click MainController.SpawnCurrentWave");
            player.Run("click MainController.SpawnCurrentWave");
            // With two waves forced in mission m3, 60 seconds are enough for the main castle to
            // fall and the lose window to open.
            player.Run("wait 60");
            Assert.True(Main.WindowController.LoseWindow.activeSelf);

            player.Run("click Retry");
            player.Run("wait 1");
            Assert.False(Main.WindowController.LoseWindow.activeSelf);
            // Retry restarts the battle, so its clock reads under two seconds.
            Assert.True(MainController.TimeFromStartSec < 2);
            player.Run("press Alpha2");
            Assert.Equal(Utils.GameDataManager.Settings.GameSpeedX2, Main.GameSpeed);
            // F2 opens the lose window directly, and F3 closes it again after a second.
            player.Run("press F2");
            Assert.True(Main.WindowController.LoseWindow.activeSelf);
            player.Run("press F3");
            player.Run("wait 1");
            Assert.False(Main.WindowController.LoseWindow.activeSelf);
            player.Run("press F11");
            // The debug panel's WIN button must open the campaign win window.
            player.Run("gui WIN");
            Assert.True(Main.WindowController.WinCampaignWindow.activeSelf);
            player.Run("press F11");
            player.Run("click Quit");
            player.Run("wait 2");
            Assert.Equal(SceneState.Menu, SceneStateController.Instance.CurrentScene);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
