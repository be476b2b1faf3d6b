/*
 * Pays out gold for each registered tile on a repeating timer and shows a floating coin label for
 * each payout. GoldSpecsCheck registers a tile under its point when the tile's model code has a
 * gold spec. Update counts the period down and, when it expires, GoldSpecsTile_PlayAnimation
 * spawns a label at each registered point and credits the same amount through the main
 * GoldController. The other methods spawn or place labels at a given position, and CoinSetting
 * colours each label by the sign of its value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using SceneMain.Prefabs;
using Core;
using Utils;
using Core.Extensions;

namespace SceneMain
{
    public class GoldAnimationController : MonoBehaviour
    {
        public GameObject AddGoldContainer;
        public GameObject Gold2DPrefab;
        /// <summary>
        /// Seconds left until the next payout, measured in game time. Start sets it to a full
        /// period.
        /// </summary>
        private float _timer = 0;
        
        /// <summary>
        /// Maps a tile point to the gold it yields per payout. Dictionary.Add throws if the same
        /// point is registered twice, and Remove on a missing point does nothing.
        /// </summary>
        public Dictionary<Point, int> GoldSpecsTile = new Dictionary<Point, int>();

        public Color defaulColor;
        public Color negativeColor;

        public void Start()
        {
            _timer = GameDataManager.Settings.GoldFrequencySec;
        }

        // Update is called once per frame
        public void Update()
        {
            // Scaling by GameSpeed speeds up the countdown. With a GoldFrequencySec of 5 and a
            // GameSpeed of 2, a payout fires after 2.5 real seconds.
            _timer -= Time.deltaTime * MainController.Instance.GameSpeed;
            if (_timer < 0)
            {
                GoldSpecsTile_PlayAnimation();
                // The timer is reset to a full period rather than added to, so any overshoot past
                // zero is dropped.
                _timer = GameDataManager.Settings.GoldFrequencySec;
            }
        }

        public void GoldSpecsCheck(TilePrefab tile)
        {
            // Tiles whose code has no gold spec are skipped, so only producing tiles are ever
            // registered.
            if(GameDataManager.CardGoldSpecs.ContainsKey(tile.Tile.TileModel.Code))
                AddGoldSpecsAnimationItem(tile.Guid, GameDataManager.CardGoldSpecs[tile.Tile.TileModel.Code].GoldPerTick);
        }

        public void AddGoldSpecsAnimationItem(Point TileGuid, int value)
        {
            GoldSpecsTile.Add(TileGuid, value);
        }

        public void DeleteGoldSpecsAnimationItem(Point TileGuid)
        {
            GoldSpecsTile.Remove(TileGuid);
        }

        public void GoldSpecsTile_PlayAnimation()
        {
            if (GoldSpecsTile.Count <= 0)
                return;

            // Each entry does two things: it spawns a visual label and it credits real gold of the
            // same amount.
            foreach (var point in GoldSpecsTile.Keys)
            {
                AddGold2DTileMap(point, GoldSpecsTile[point]);
                MainController.Instance.GoldController.AddGold(GoldSpecsTile[point]);
            }
        }


        public void AddGold(int addedGold, Point point)
        {
            // Reuses one shared container instead of spawning a new one, so a later call moves and
            // overwrites the earlier label.
            AddGoldContainer.GetComponentInChildren<Text>().text = $"+{addedGold}";
            AddGoldContainer.transform.position = Map2DHelper.ConvertToMapPoint(point);
            AddGoldContainer.SetActive(true);
        }

        public void AddGold2DMap(Vector2 position, int value)
        {
            GameObject go = Instantiate(Gold2DPrefab, position, Quaternion.identity);
            CoinSetting(go, value);
        }

        public void AddGold2DTileMap(float x, float y, int value)
        {
            var pos = new Vector2(x, y);
            GameObject go = Instantiate(Gold2DPrefab, pos, Quaternion.identity);
            CoinSetting(go, value);
        }

        public void AddGold2DTileMap(Point location, int value)
        {
            // Converts the tile grid point to map space before spawning, unlike the other two
            // overloads, which take positions already in map space.
            var convertedPos = Map2DHelper.ConvertToMapPoint(location);
            GameObject go = Instantiate(Gold2DPrefab, convertedPos, Quaternion.identity);
            CoinSetting(go, value);
        }

        private void CoinSetting(GameObject _coin, int _value)
        {
            Text txt = _coin.GetComponentInChildren<Text>();
            txt.text = _value.ToString();
            // Zero counts as non-positive, so a value of 0 gets negativeColor.
            if (_value > 0)
                txt.color = defaulColor;
            else
                txt.color = negativeColor;
        }
    }
}
