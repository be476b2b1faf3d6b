/*
 * Owns the tile prefab for every grid point of the current map, keyed by Point, and drives
 * per-tile visuals: fog, highlighted suitable spots and area-effect marks. DrawTiles fills Items,
 * and the other methods index Items directly, so any point they are given must lie on the drawn
 * grid or the lookup throws. Each highlight method first clears what the previous call lit, so
 * only one set of suitable locations and one area effect show at a time.
 */
using Core;
using System.Collections.Generic;
using GameData;
using SceneMain.Messengers;
using UnityEngine;

namespace SceneMain
{
    public class TileController : MonoBehaviour
    {
        public Dictionary<Point, Prefabs.TilePrefab> Items { get; set; } = new Dictionary<Point, Prefabs.TilePrefab>();
        public readonly LocalSelectObserver<Point, Prefabs.TilePrefab> LocalSelectObserver = new LocalSelectObserver<Point, Prefabs.TilePrefab>();

        public Transform Container;
        public Prefabs.TilePrefab TilePrefab;
        private AreaEffect _currentAreaEffect;

        private List<Point> _suitableLocations = new List<Point>();

        /// <summary>
        /// Creates (2·XLength+1)·(2·YLength+1) tiles centred on 0; for XLength 2 and YLength 1 that
        /// is 15 tiles, with x in -2..2 and y in -1..1. Points with a non-empty stage tile get its
        /// card and are settled by the castle and road controllers, and the rest get a blank tile.
        /// A second call throws on Items.Add for points already present.
        /// </summary>
        public void DrawTiles(Dictionary<Point, Tile> stageTiles, MapModel map)
        {
            var hx = -map.XLength;
            var hy = -map.YLength;
            var width = map.XLength * 2 + 1;
            var height = map.YLength * 2 + 1;
            for (int x = hx; x < width + hx; x++)
            {
                for (int y = hy; y < height + hy; y++)
                {
                    Point point = new Point(x, y);
                    var tile = Instantiate(TilePrefab, Utils.Map2DHelper.ConvertToMapPoint(point), Quaternion.identity);
                    tile.transform.SetParent(Container, false);
                    if (stageTiles.ContainsKey(point) && !stageTiles[point].IsEmpty)
                    {
                        var realTile = stageTiles[point];
                        tile.InitCard(point, realTile);
                        MainController.Instance.CastleController.Settle(realTile);
                        MainController.Instance.RoadController.Settle(realTile);
                    }
                    else
                    {
                        tile.Init(point);
                    }
                    Items.Add(point, tile);
                }
            }
        }

        public void UpdateFog()
        {
            foreach (var element in Items)
            {
                element.Value.DrawFog();
            }
        }

        public void HighlightSuitableLocations(List<Point> suitableLocations)
        {
            HighlightSuitableLocations(suitableLocations, Color.green);
        }

        public void HighlightSuitableLocations(List<Point> suitableLocations, Color color)
        {
            ClearSuitableLocations();
            // The caller's list is stored by reference, not copied, so the next
            // ClearSuitableLocations empties that same list.
            _suitableLocations = suitableLocations;
            foreach (var suitableLocation in _suitableLocations)
            {
                Items[suitableLocation].Suitable.color = color;
                Items[suitableLocation].TurnSuitableOn();
            }
        }

        /// <summary>
        /// Works like the green highlight, except the camp's own point stays unlit, although it
        /// remains in the stored list.
        /// </summary>
        public void HighlightCampReplace(List<Point> suitableLocations, Point camp)
        {
            ClearSuitableLocations();
            _suitableLocations = suitableLocations;
            foreach (var suitableLocation in _suitableLocations)
            {
                if (suitableLocation != camp)
                {
                    Items[suitableLocation].Suitable.color = Color.green;
                    Items[suitableLocation].TurnSuitableOn();
                }
            }
        }
        public void ClearSuitableLocations()
        {
            foreach (var suitableLocation in _suitableLocations)
            {
                Items[suitableLocation].TurnSuitableOff();
            }
            _suitableLocations.Clear();
        }
        /// <summary>
        /// A null effect only clears the previous one. Besides the effect's tiles, every part of
        /// each listed castle, found through the stage and the castle controller, gets the mark
        /// too.
        /// </summary>
        public void HighlightAreaEffectLocations(AreaEffect areaEffect)
        {
            ClearAreaEffectLocations();
            _currentAreaEffect = areaEffect;
            if (_currentAreaEffect == null)
                return;
            foreach (var areaEffectLocation in _currentAreaEffect.Locations)
            {
                Items[areaEffectLocation].TurnAreaEffectOn();
            }

            foreach (var castleGuid in _currentAreaEffect.Castles)
            {
                foreach (var castlePart in MainController.Instance.Stage.Castles[castleGuid].CastleParts)
                {
                    MainController.Instance.CastleController.CastleParts2D[castlePart.Code].TurnAreaEffectOn();
                }
            }
        }

        public void HighlightAreaEffectLocations(string buildingCode)
        {
            ClearAreaEffectLocations();
            HighlightAreaEffectLocations(MainController.Instance.Stage.GetAreaEffectLocations(buildingCode));
        }

        /// <summary>
        /// Unmarks through the same castle lookups, so the castles of the stored effect must still
        /// be in the stage.
        /// </summary>
        public void ClearAreaEffectLocations()
        {
            if (_currentAreaEffect == null)
                return;
            foreach (var areaEffectLocation in _currentAreaEffect.Locations)
            {
                Items[areaEffectLocation].TurnAreaEffectOff();
            }
            foreach (var castleGuid in _currentAreaEffect.Castles)
            {
                foreach (var castlePart in MainController.Instance.Stage.Castles[castleGuid].CastleParts)
                {
                    MainController.Instance.CastleController.CastleParts2D[castlePart.Code].TurnAreaEffectOff();
                }
            }
        }

        /// <summary>
        /// Points off the grid count as fog, as do tiles whose fog object is active.
        /// </summary>
        public bool PointIsFog(Point point)
        {
            return !Items.ContainsKey(point) || Items[point].Fog.gameObject.activeSelf;
        }
    }
}
