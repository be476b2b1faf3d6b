using System;
using System.IO;
using System.Linq;
using Core;
using PlayerData;
using Player;
using SceneMain;
using SceneMain.Prefabs;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Reaches a started mission (m1 on its map unless told) quickly: a fresh player and campaign, scene 0 starting on the battle screen.
    /// </summary>
    public static class BattleGame
    {
        public static GamePlayer Start(bool tutorial = false, string mission = "m1", string map = null)
        {
            TestGame.LoadData();
            PlayerService.ClearPlayer();
            if (!tutorial)
                PlayerService.HideTutorial();
            var maps = Utils.GameDataManager.Missions[mission].Maps;
            Utils.GameDataManager.Missions[mission].Maps = map == null ? maps : new[] { map };
            PlayerService.StartCampaign();
            Utils.GameDataManager.Missions[mission].Maps = maps;
            PlayerService.StartMission(mission);
            SceneStateController.StartFromMainOnReload();
            var player = new GamePlayer(TextWriter.Null);
            player.Start(null);
            player.Run("wait 3");
            Assert(Engine.Exceptions.Count == 0, "mission start threw");
            return player;
        }

        public static MainController Main => MainController.Instance;

        /// <summary>The hand cards on screen.</summary>
        public static int ShownCards => Engine.ActiveObjects.Count(o => o.GetComponent<HandCardPrefab>() != null);

        /// <summary>The player's index of the first active script of the type that matches.</summary>
        public static int Index(string type, Func<Component, bool> match)
        {
            for (var i = 0; ; i++)
            {
                if (match(GamePlayer.Find(type, i)))
                    return i;
            }
        }

        public static int Tile(int x, int y) => Index("TilePrefab", c => ((TilePrefab)c).Guid == new Point(x, y));

        /// <summary>The hand card of that code (dealt to the hand first if the hand has none).</summary>
        public static int Card(GamePlayer player, string code)
        {
            if (!Main.HandController.Items.Values.Any(c => c.CardPrefab.CardModel.Code == code))
            {
                Main.AddCardToHand(code);
                player.Run("wait 1");
            }
            var card = Main.HandController.Items.Values.First(c => c.CardPrefab.CardModel.Code == code);
            return Index("HandCardPrefab", c => c == card);
        }

        /// <summary>Drags the hand card onto the tile at (x, y) and drops it there.</summary>
        public static void Drag(GamePlayer player, int card, int x, int y)
        {
            player.Run($"click HandCardPrefab.Event_OnMouseOver {card}");
            player.Run($"click HandCardPrefab.Event_BeginDrag {card}");
            player.Run($"point TilePrefab {Tile(x, y)}");
            player.Run("wait 0.1");
            player.Run($"click HandCardPrefab.Event_EndDrag {card}");
        }

        /// <summary>Plays the card onto (x, y) and confirms it there.</summary>
        public static void Place(GamePlayer player, string code, int x, int y)
        {
            Drag(player, Card(player, code), x, y);
            if (Main.TileController.Items[new Point(x, y)].CurrentMode == TilePrefab.Mode.Draft)
                player.Run($"click TilePrefab.OnClick_Confirm {Tile(x, y)}");
        }

        static void Assert(bool condition, string message)
        {
            if (!condition)
                throw new Exception(message + ": " + string.Join("; ", Engine.Exceptions.Select(e => e.GetBaseException().Message)));
        }
    }
}
