/*
 * Holds one generated cell: its model, rotation, generation rule, position and links to other
 * cells. Root cells list the border cells created around them in BorderTiles, and each border cell
 * lists the cells it grew from in RootTile; TileMap updates these lists when tiles are added or
 * deleted. UseRule picks a border model and rotation from how many orthogonal neighbours match the
 * rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using UnityEngine;
using Utils;
using Enums = Core.Enums;

namespace Generation
{
    public class TileData
    {
        public Enums.CardRotation CardRotation;
        public GameData.TileModel TileModel;
        public TileRule TileRule;
        public Point Location;
        public List<TileData> BorderTiles = new List<TileData>();
        public List<TileData> RootTile = new List<TileData>();
        public Enums.GenerationTileType TileType;

        /// <summary>
        /// An unknown code falls back to the missingGeneratorTile model with a logged warning, and
        /// TileRule then keeps whatever value it had.
        /// </summary>
        public void SetTileModel(string modelCode)
        {
            if (GameDataManager.Tiles.ContainsKey(modelCode))
            {
                TileModel = GameDataManager.Tiles[modelCode];
                TileRule = GeneratorDataManager.FindTileRule(modelCode);
            }
            else
            {
                TileModel = GameDataManager.Tiles["missingGeneratorTile"];
                Debug.LogWarning($"Попытка установки тайла с кодом {modelCode}! Тайл не найден! Установлен missingTile");
            }
        }

        public void SetTileModel(GameData.TileModel model)
        {
            TileModel = model;
            TileRule = GeneratorDataManager.FindTileRule(model.Code);
        }

        public void SetRotateTile(Enums.CardRotation rotate)
        {
            CardRotation = rotate;
        }

        public TileData(string modelCode)
        {
            SetTileModel(modelCode);
        }

        public TileData(GameData.TileModel model)
        {
            SetTileModel(model);
        }

        public TileData()
        {
        }

        /// <summary>
        /// Neighbours whose model code is listed in the rule's Code count as matches. With two
        /// matches, dirFirst + dirSecond cancels when they are opposite. With the tile at (0,0) and
        /// matches at (1,0) and (-1,0), dir becomes zero, so a one-side tile faces the first match
        /// at (1,0), giving Rotation90. Matches at (1,0) and (0,1) give dir (1,1), a two-side tile,
        /// also Rotation90.
        /// </summary>
        public void UseRule(Dictionary<Point, TileData> MapSegment, Point RuleTileKey, string MainTileCode)
        {
            List<Point> TilesAroud = new List<Point>();
            // Without a rule of its own, the cell looks up the rule of the tile that spawned it;
            // if none is found, the cell stays unchanged.
            if (TileRule == null)
            {
                TileRule = GeneratorDataManager.FindTileRule(MainTileCode);
                if (TileRule == null)
                    return;
            }

            foreach (var mapTile in MapSegment.Keys)
            {
                if (MapSegment[mapTile] != null && MapSegment[mapTile].TileModel != null &&
                    TileRule.Code.Contains(MapSegment[mapTile].TileModel.Code))
                    TilesAroud.Add(mapTile);
            }

            var RuleTileVectorInt = new Vector2Int(RuleTileKey.X, RuleTileKey.Y);

            Vector2Int dir = Vector2Int.zero;
            Vector2Int FirstTile = Vector2Int.zero;
            Vector2Int SecondTile = Vector2Int.zero;
            // With 0 matches nothing is set. Three matches are treated like one, facing only the
            // first neighbour found; every match is recorded as a root.
            switch (TilesAroud.Count)
            {
                case 1:
                case 3:
                    FirstTile = new Vector2Int(TilesAroud[0].X, TilesAroud[0].Y);
                    dir = FirstTile - RuleTileVectorInt;
                    SetTileModel(TileRule.GetRandomArrayItem(TileRule.OneSideLinkTile));
                    RootTile.Clear();
                    RootTile.AddRange(TilesAroud.Select(x => MapSegment[x]));
                    TileType = Enums.GenerationTileType.Border;
                    break;
                case 2:
                    FirstTile = new Vector2Int(TilesAroud[0].X, TilesAroud[0].Y);
                    SecondTile = new Vector2Int(TilesAroud[1].X, TilesAroud[1].Y);
                    var dirFirst = RuleTileVectorInt - FirstTile;
                    var dirSecond = RuleTileVectorInt - SecondTile;
                    dir = (dirFirst + dirSecond) * (-1);
                    if (dir != Vector2Int.zero)
                    {
                        SetTileModel(TileRule.GetRandomArrayItem(TileRule.TwoSideLinkTile));
                        RootTile.Clear();
                        RootTile.Add(MapSegment[TilesAroud[0]]);
                        RootTile.Add(MapSegment[TilesAroud[1]]);
                    }
                    else
                    {
                        dir = FirstTile - RuleTileVectorInt;
                        SetTileModel(TileRule.GetRandomArrayItem(TileRule.OneSideLinkTile));
                        RootTile.Clear();
                        RootTile.AddRange(TilesAroud.Select(x => MapSegment[x]));
                    }

                    TileType = Enums.GenerationTileType.Border;
                    break;
                case 4:
                    RootTile.Clear();
                    RootTile.AddRange(TilesAroud.Select(x => MapSegment[x]));
                    // All four sides match, so a model is drawn from the rule's main codes and the
                    // rotation is kept, because dir stays zero.
                    SetTileModel(TileRule.GetRandomArrayItem(TileRule.Code));
                    TileType = Enums.GenerationTileType.Border;
                    break;
            }

            if (dir != Vector2Int.zero)
                CardRotation = GetRotation(dir);
        }

        /// <summary>
        /// No main code is passed, so the fallback rule lookup receives null.
        /// </summary>
        public void UseRule(Dictionary<Point, TileData> MapSegment, Point RuleTileKey)
        {
            UseRule(MapSegment, RuleTileKey, null);
        }

        /// <summary>
        /// Maps straight steps and the diagonal sums from the two-match case to rotations: (1,1)
        /// counts as right, (-1,-1) as left and (-1,1) as up. Down, (1,-1) and any other vector
        /// fall through to Rotation180.
        /// </summary>
        private Enums.CardRotation GetRotation(Vector2Int direction)
        {
            if (direction == Vector2Int.right || direction == new Vector2Int(1, 1))
                return Enums.CardRotation.Rotation90;
            if (direction == Vector2Int.left || direction == new Vector2Int(-1, -1))
                return Enums.CardRotation.Rotation270;
            if (direction == Vector2Int.up || direction == new Vector2Int(-1, 1))
                return Enums.CardRotation.Rotation0;
            return Enums.CardRotation.Rotation180;
        }
    }
}
