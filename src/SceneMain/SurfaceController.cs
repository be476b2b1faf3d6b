/*
 * On winter maps, lays season sprites over the tile grid: one white overlay per existing tile,
 * plus snow sprites on every third row and column. Both read MainController's current map and
 * TileController.Items, so Init must run after the tiles are drawn. Overlays are kept by grid
 * point, and CheckWinterZone recolors one when its tile's mode changes: darker for empty, neutral
 * and suitable tiles and lighter otherwise. Both sets share the "Season Body" sorting layer, with
 * overlays at order 1 drawn above snow at order 0.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Enums;
using SceneMain.Prefabs;
using UnityEngine;
using Utils;

namespace SceneMain
{
    public class SurfaceController : MonoBehaviour
    {

        public Transform Container;

        public Dictionary<Point, SpriteRenderer> SeasonTiles = new Dictionary<Point, SpriteRenderer>();
        public Dictionary<Point, SpriteRenderer> OverlayWhiteTiles = new Dictionary<Point, SpriteRenderer>();

        /// <summary>
        /// Other seasons add nothing, so both dictionaries stay empty. Calling Init twice on a
        /// winter map throws, since Dictionary.Add rejects the points already stored.
        /// </summary>
        public void Init()
        {
            var season = MainController.Instance.CurrentMap.Season;
            if (season == Season.Winter)
            {
                FillWhiteTiles(1);
                FillWinterTiles(0);
            }
        }

        /// <summary>
        /// Points without an overlay are ignored, and on a non-winter map that is every point.
        /// </summary>
        public void CheckWinterZone(Point position)
        {
            if (OverlayWhiteTiles.ContainsKey(position))
            {
                var tilePrefab = MainController.Instance.TileController.Items[position];
                if (tilePrefab.CurrentMode == TilePrefab.Mode.Empty ||
                    tilePrefab.CurrentMode == TilePrefab.Mode.Neutral ||
                    tilePrefab.CurrentMode == TilePrefab.Mode.Suitable)
                {
                    OverlayWhiteTiles[position].color = Constants.Colours.WinterDark;
                }
                else
                {
                    OverlayWhiteTiles[position].color = Constants.Colours.Winter;
                }
            }
        }

        private void FillWhiteTiles(int orderInLayer)
        {
            var hx = MainController.Instance.CurrentMap.XLength;
            var hy = MainController.Instance.CurrentMap.YLength;

            // Covers -XLength..XLength by -YLength..YLength inclusive, the same grid DrawTiles
            // fills, so normally every point has a tile.
            for (var x = -hx; x <= hx; x++)
                for (var y = -hy; y <= hy; y++)
                {
                    if (MainController.Instance.TileController.Items.ContainsKey(new Point(x, y)))
                    {
                        var obj = new GameObject($"WhiteTile_{x}_{y}");
                        SpriteRenderer spriteRenderer = obj.AddComponent<SpriteRenderer>();
                        spriteRenderer.sprite = ImageHelper.GetWhiteTileBody();
                        spriteRenderer.sortingOrder = orderInLayer;
                        var tilePrefab = MainController.Instance.TileController.Items[new Point(x, y)];
                        if (tilePrefab.CurrentMode == TilePrefab.Mode.Empty ||
                            tilePrefab.CurrentMode == TilePrefab.Mode.Neutral ||
                            tilePrefab.CurrentMode == TilePrefab.Mode.Suitable)
                        {
                            spriteRenderer.color = Constants.Colours.WinterDark;
                        }
                        else
                        {
                            spriteRenderer.color = Constants.Colours.Winter;
                        }
                        spriteRenderer.sortingLayerName = "Season Body";
                        obj.transform.position = Map2DHelper.ConvertToMapPoint(x, y);
                        obj.transform.SetParent(Container);
                        OverlayWhiteTiles.Add(new Point(x,y), spriteRenderer);
                    }
                }
        }

        private void FillWinterTiles(int orderInLayer)
        {
            // Half the number of 3-step samples across the larger side. For a larger side of 5:
            // (11 + 3 - 1) / 3 = 4, then 4 / 2 = 2, so xt and yt run from -2 to 2 and x and y take
            // -6, -3, 0, 3 and 6.
            var hx = ((Math.Max(MainController.Instance.CurrentMap.XLength, MainController.Instance.CurrentMap.YLength) * 2 + 1 + 3 - 1) / 3 + 1 - 1) / 2;
            for (var xt = -hx; xt <= hx; xt++)
            for (var yt = -hx; yt <= hx; yt++)
            {
                var x = xt * 3;
                var y = yt * 3;
                // Sampled points outside the map, such as ±6 in that example, fail this check and
                // get no snow sprite.
                if (MainController.Instance.TileController.Items.ContainsKey(new Point(x, y)))
                {
                    var obj = new GameObject($"Snow_{x}_{y}");
                    SpriteRenderer spriteRenderer = obj.AddComponent<SpriteRenderer>();
                    spriteRenderer.sortingOrder = orderInLayer;
                    string path = "";
                    var tilePrefab = MainController.Instance.TileController.Items[new Point(x, y)];
                    if (tilePrefab.CurrentMode == TilePrefab.Mode.Empty ||
                        tilePrefab.CurrentMode == TilePrefab.Mode.Neutral ||
                        tilePrefab.CurrentMode == TilePrefab.Mode.Suitable)
                    {
                        path = ImageHelper.GetWinterSpriteName();
                    }
                    else
                    {
                        path = ImageHelper.GetWinterSpriteName();
                    }
                    spriteRenderer.sprite = AssetBundleLoader.GetSprite(path, false);
                    spriteRenderer.sortingLayerName = "Season Body";
                    obj.transform.position = Map2DHelper.ConvertToMapPoint(x, y, -0.246f);
                    obj.transform.SetParent(Container);
                    SeasonTiles.Add(new Point(x, y), spriteRenderer);
                }
            }
        }
    }
}
