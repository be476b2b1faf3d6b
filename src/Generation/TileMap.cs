/*
 * Holds the generated map as a dictionary from grid point to cell data, where a null value marks
 * an empty cell. Drawing operations write into it: lines, filled circles, seeded cellular noise,
 * Perlin noise, random walks and prefabs. Placements go through AddTile, which first deletes any
 * existing entry so root and border links stay consistent. The WithBorder variants take a rule
 * preset, place a random model from it and call AddBorder, which fills empty orthogonal neighbours
 * with border cells shaped by TileData.UseRule. Positions are centred on the origin and count down
 * from MapSize / 2.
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
    public class TileMap
    {
        /// <summary>
        /// Combined with the seedDifference of each AddRandom call to seed System.Random.
        /// </summary>
        public string Seed;
        public Vector2Int MapSize;
        /// <summary>
        /// A key may exist with a null value; AddBorder and DeleteTile treat such an entry
        /// differently from a missing key.
        /// </summary>
        public Dictionary<Point, TileData> Map = new Dictionary<Point, TileData>();

        /// <summary>
        /// A null or empty code stores a null entry. Deleting an existing entry first keeps Map.Add
        /// from throwing on a duplicate key and unlinks the old cell from its roots or borders.
        /// </summary>
        public void AddTile(string Code, Point position, Enums.CardRotation Rotation)
        {
            if (Code != null && Code != "")
            {
                var data = new TileData(Code);
                data.SetRotateTile(Rotation);
                data.Location = position;
                if (Map.ContainsKey(position)) DeleteTile(position);
                Map.Add(position, data);
            }
            else
            {
                if (Map.ContainsKey(position)) DeleteTile(position);
                Map.Add(position, null);
            }
        }

        public void AddTile(string Code, Point position)
        {
            AddTile(Code, position, Enums.CardRotation.Rotation0);
        }

        public void AddTile(Point position)
        {
            AddTile(null, position, Enums.CardRotation.Rotation0);
        }

        /// <summary>
        /// Stores the given object itself and overwrites its Location, so callers keep a live
        /// reference, as AddBorder does with the border cell it links before adding it.
        /// </summary>
        public void AddTile(TileData data, Point position)
        {
            data.Location = position;
            if (Map.ContainsKey(position)) DeleteTile(position);
            Map.Add(position, data);
        }


        /// <summary>
        /// Acts only on a cell that holds both a model and a rule, and handles each of the four
        /// orthogonal neighbours separately. A neighbour whose model is listed in the rule's Code
        /// is skipped, and one with another model is left alone. An empty neighbour becomes a new
        /// border cell, and so does a model-less border cell after it is reset to empty.
        /// </summary>
        public void AddBorder(Point TileLocation)
        {
            if (!Map.ContainsKey(TileLocation))
                return;
            if (Map[TileLocation] == null)
                return;
            if (Map[TileLocation].TileModel == null)
                return;
            if (Map[TileLocation].TileRule == null)
                return;

            for (var x = -1; x < 2; x++)
            {
                for (var y = -1; y < 2; y++)
                {
                    var _x = TileLocation.X + x;
                    var _y = TileLocation.Y + y;
                    var _tileLocation = new Point(_x, _y);
                    if (FourDirectionIndex(x, y))
                    {
                        if (Map.ContainsKey(_tileLocation))
                        {
                            if (Map[_tileLocation] != null)
                            {
                                if (Map[_tileLocation].TileModel != null)
                                {
                                    if (Map[TileLocation].TileRule.Code.Contains(Map[_tileLocation].TileModel.Code))
                                        continue;
                                }
                                else if (Map[_tileLocation].TileType == Enums.GenerationTileType.Border)
                                {
                                    // A border cell that UseRule left without a model is cleared
                                    // here, so it is rebuilt from this root just below.
                                    AddTile(_tileLocation);
                                }
                            }
                        }

                        // The new border cell is linked both ways before UseRule runs, and UseRule
                        // receives this root's model code in case the cell has no rule of its own.
                        if (Map[_tileLocation] == null)
                        {
                            TileData tilebase = new TileData();
                            tilebase.RootTile.Add(Map[TileLocation]);
                            Map[TileLocation].BorderTiles.Add(tilebase);
                            AddTile(tilebase, _tileLocation);
                            Map[_tileLocation].UseRule(GetMapSegment(_tileLocation), _tileLocation,
                                Map[TileLocation].TileModel.Code);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks one model at random from the preset's codes, then surrounds it with borders.
        /// </summary>
        public void AddTileWithBorder(string rulePresetName, Point position)
        {
            TileRule tileRule = GeneratorDataManager.FindTileRule(rulePresetName);
            var code = tileRule.GetRandomArrayItem(tileRule.Code);
            AddTile(code, position);
            AddBorder(position);
        }


        /// <summary>
        /// Bresenham line walk: err tracks the offset from the ideal line, and each pass steps x, y
        /// or both. Tracing (0,0) to (2,1) gives dX 2, dY 1 and err 1, and places (0,0), (1,0) and
        /// (2,1). The parameters are ordered x0, x1, y0, y1.
        /// </summary>
        private void AddLine(string code, int x0, int x1, int y0, int y1, bool border)
        {
            int dX = Mathf.Abs(x1 - x0);
            int dY = Mathf.Abs(y1 - y0);
            int sY = (y0 < y1 ? 1 : -1);
            int sX = (x0 < x1 ? 1 : -1);
            var err = dX - dY;

            while (true)
            {
                var point = new Point(x0, y0);
                if (!border)
                    AddTile(code, point);
                else
                    AddTileWithBorder(code, point);
                if (x0 == x1 && y0 == y1)
                    break;
                // e2 > -dY steps along x and e2 < dX steps along y; when both hold in one pass the
                // step is diagonal.
                int e2 = 2 * err;

                if (e2 > -dY)
                {
                    err -= dY;
                    x0 = x0 + sX;
                }

                // Checks again after the x step; the end cell is placed like the cells before it.
                if (x0 == x1 && y0 == y1)
                {
                    point = new Point(x0, y0);
                    if (!border)
                    {
                        AddTile(code, point);
                    }
                    else
                    {
                        AddTileWithBorder(code, point);
                    }

                    break;
                }

                if (e2 < dX)
                {
                    err += dX;
                    y0 = y0 + sY;
                }
            }
        }

        public void AddLine(string code, Point startPoint, Point endPoint)
        {
            AddLine(code, startPoint.X, endPoint.X, startPoint.Y, endPoint.Y, false);
        }

        /// <summary>
        /// PresetName must be a rule preset rather than a model code, because each cell goes
        /// through AddTileWithBorder.
        /// </summary>
        public void AddLineWithBorder(string PresetName, Point startPoint, Point endPoint)
        {
            AddLine(PresetName, startPoint.X, endPoint.X, startPoint.Y, endPoint.Y, true);
        }


        /// <summary>
        /// Midpoint circle: each pass places the eight mirrored edge cells, then draws four lines
        /// between mirrored pairs. Two lines are vertical at x offsets ±y and two are horizontal at
        /// y offsets ±y, so the interior fills as y grows. With radius 2, x is 2, y 0 and p -1.
        /// After the first pass y is 1 and p is 2. After the second pass y is 2, x is 1 and p is 6,
        /// and the loop ends because x &lt; y.
        /// </summary>
        public void AddFillCircle(string code, int radius, Point position)
        {
            int x = radius;
            int y = 0;
            int p = 1 - radius;
            while (x >= y)
            {
                var vectorList = new List<Vector2Int>();
                var pointList = new List<Point>();

                vectorList.Add(new Vector2Int(y + position.X, x + position.Y));
                vectorList.Add(new Vector2Int(x + position.X, y + position.Y));
                vectorList.Add(new Vector2Int(-y + position.X, x + position.Y));
                vectorList.Add(new Vector2Int(-x + position.X, -y + position.Y));
                vectorList.Add(new Vector2Int(-x + position.X, y + position.Y));
                vectorList.Add(new Vector2Int(-y + position.X, -x + position.Y));
                vectorList.Add(new Vector2Int(x + position.X, -y + position.Y));
                vectorList.Add(new Vector2Int(y + position.X, -x + position.Y));

                foreach (var v in vectorList)
                {
                    var point = new Point(v.x, v.y);
                    AddTile(code, point);
                    pointList.Add(point);
                }

                AddLine(code, pointList[0], pointList[7]);
                AddLine(code, pointList[1], pointList[4]);
                AddLine(code, pointList[2], pointList[5]);
                AddLine(code, pointList[3], pointList[6]);
                pointList.Clear();

                y++;
                if (p < 0)
                {
                    p += 2 * y + 1;
                }
                else
                {
                    x--;
                    p += 2 * (y - x + 1);
                }
            }
        }

        /// <summary>
        /// Cellular noise: cells with indices of 1 or more become 1 when rand.Next(0, 100) falls
        /// below PercentGen. PercentGen 40 lets 0 to 39 through, about 40% of cells; row and column
        /// 0 stay 0. Each smoothing pass pulls cells toward their neighbours before CreateNoiseMap
        /// places the result.
        /// </summary>
        private void AddRandom(string code, string seedDifference, float PercentGen, int SmoothCircle, bool InverseResult,
            bool UseRule)
        {
            var RndMap = new int[MapSize.x, MapSize.y];

            // seedDifference separates layers drawn from the same map Seed.
            var rand = new System.Random((Seed + seedDifference).GetHashCode());

            for (var i = 1; i < MapSize.x; i++)
            {
                for (var j = 1; j < MapSize.y; j++)
                {
                    RndMap[i, j] = rand.Next(0, 100) < PercentGen ? 1 : 0;
                }
            }

            for (var i = 0; i < SmoothCircle; i++)
            {
                SmoothMap(RndMap);
            }

            CreateNoiseMap(RndMap, InverseResult, UseRule, code);
        }

        public void AddRandom(string code, string seedDifference, float PercentGen, int SmoothCircle, bool InverseResult)
        {
            AddRandom(code, seedDifference, PercentGen, SmoothCircle, InverseResult, false);
        }

        /// <summary>
        /// The preset name is resolved to a rule in CreateNoiseMap for every placed cell.
        /// </summary>
        public void AddRandomWithBorder(string presetName, string seedDifference, float PercentGen, int SmoothCircle,
            bool InverseResult)
        {
            AddRandom(presetName, seedDifference, PercentGen, SmoothCircle, InverseResult, true);
        }

        public void AddRandomWithBorder(string presetName, RandomSetting setting)
        {
            AddRandomWithBorder(presetName, setting.SeedDifference, setting.Procent, setting.Smooth,
                setting.Inverse);
        }

        /// <summary>
        /// A cell becomes 1 when Mathf.PerlinNoise at its sample point is below procent / 100;
        /// procent 30 keeps values under 0.3. scale sets how many noise units span the map, offset
        /// shifts the sample window, and index 0 entries stay 0.
        /// </summary>
        public void AddPerlinRandom(string code, float procent, float scale, bool InverseResult, bool UseRule,
            Vector2Int offset)
        {
            var RndMap = new int[MapSize.x, MapSize.y];
            for (var i = 1; i < MapSize.x; i++)
            {
                for (var j = 1; j < MapSize.y; j++)
                {
                    var sampleX = i / (float) MapSize.x * scale + offset.x;
                    var sampleY = j / (float) MapSize.y * scale + offset.y;
                    RndMap[i, j] = Mathf.PerlinNoise(sampleX, sampleY) < procent / 100f ? 1 : 0;
                }
            }

            CreateNoiseMap(RndMap, InverseResult, UseRule, code);
        }

        public void AddPerlinRandomWithBorder(string presetName, PerlinSetting setting)
        {
            AddPerlinRandom(presetName, setting.Procent, setting.Scale, setting.InverseResult, true, setting.Offset);
        }

        public void AddPerlinRandom(string code, PerlinSetting setting)
        {
            AddPerlinRandom(code, setting.Procent, setting.Scale, setting.InverseResult, false, setting.Offset);
        }

        /// <summary>
        /// Random walks from point: each of the StepCount walks gets TileCount / StepCount moves,
        /// so TileCount 10 and StepCount 3 give 3 moves per walk and at most 9 tiles. Each move
        /// goes one cell in one of four directions chosen with UnityEngine.Random, not Seed.
        /// RestTiles caps the total.
        /// </summary>
        private void AddRandomCountStep(string code, int StepCount, int TileCount, Point point, bool border)
        {
            var RestTiles = TileCount;
            for (var i = 0; i < StepCount; i++)
            {
                var CountPerStep = TileCount / StepCount;
                var MovePoint = new Vector2Int(point.X, point.Y);
                while (CountPerStep > 0)
                {
                    if (RestTiles <= 0)
                        break;
                    var Side = UnityEngine.Random.Range(1, 5);
                    if (Side == 1)
                    {
                        MovePoint += new Vector2Int(-1, 0);
                    }

                    if (Side == 2)
                    {
                        MovePoint += new Vector2Int(1, 0);
                    }

                    if (Side == 3)
                    {
                        MovePoint += new Vector2Int(0, -1);
                    }


                    if (Side == 4)
                    {
                        MovePoint += new Vector2Int(0, 1);
                    }

                    // The bounds are strict: with MapSize 20 a coordinate must lie from -9 to 9. A
                    // move outside them still uses up a move but places nothing, and the walker
                    // continues from that outside position.
                    if (MovePoint.x > -MapSize.x / 2 && MovePoint.x < MapSize.x / 2 && MovePoint.y > -MapSize.y / 2 &&
                        MovePoint.y < MapSize.y / 2)
                    {
                        var p = new Point(MovePoint.x, MovePoint.y);
                        if (!border)
                        {
                            AddTile(code, p);
                            RestTiles--;
                            CountPerStep--;
                        }
                        else
                        {
                            AddTileWithBorder(code, p);
                            RestTiles--;
                            CountPerStep--;
                        }
                    }
                    else
                        CountPerStep--;
                }
            }
        }

        public void AddRandomCountStep(string code, int StepCount, int TileCount, Point point)
        {
            AddRandomCountStep(code, StepCount, TileCount, point, false);
        }

        public void AddRandomCountStepWithBorder(string presetName, int StepCount, int TileCount, Point point)
        {
            AddRandomCountStep(presetName, StepCount, TileCount, point, true);
        }


        /// <summary>
        /// Each prefab cell is placed at MainTile.Point + its own offset + point. Main (1,0), cell
        /// offset (0,1) and point (5,5) put the main tile at (6,5) and the cell at (6,6).
        /// </summary>
        public void AddPrefab(string Code, Point point)
        {
            var prefab = GeneratorDataManager.GeneratorPrefabs[Code];
            AddTile(prefab.MainTile.TileCode, prefab.MainTile.Point + point, prefab.MainTile.CardRotation);
            if (prefab.Tiles != null)
                foreach (var t in prefab.Tiles)
                    AddTile(t.TileCode, prefab.MainTile.Point + t.Point + point, t.CardRotation);
        }

        /// <summary>
        /// A root cell takes with it each border cell that has no other root, resetting those
        /// positions to null entries; calling Map.Remove before AddTile keeps AddTile from calling
        /// back into DeleteTile. Other cells are unlinked from their roots' border lists. Null
        /// entries are simply removed, and a missing key only logs an error.
        /// </summary>
        public void DeleteTile(Point position)
        {
            if (Map.ContainsKey(position))
            {
                if (Map[position] != null)
                {
                    TileData deletedTile = Map[position];
                    if (deletedTile.TileType == Enums.GenerationTileType.Root)
                    {
                        foreach (var tileBorder in deletedTile.BorderTiles)
                        {
                            bool hasOtherRoot = tileBorder.RootTile.Exists(x => x != deletedTile);
                            if (!hasOtherRoot)
                            {
                                Map.Remove(tileBorder.Location);
                                AddTile(tileBorder.Location);
                            }
                        }

                        Map.Remove(position);
                    }
                    else
                    {
                        RootRemove(Map[position]);
                        Map.Remove(position);
                    }
                }
                else
                {
                    RootRemove(Map[position]);
                    Map.Remove(position);
                }
            }
            else
            {
                Debug.LogError(
                    $"Запрос на удаление тайла в позиции {position} отклонён, т.к в данной позиции тайл не существует");
            }
        }

        /// <summary>
        /// Places (MapSize.x + 1) * (MapSize.y + 1) entries, counting down from MapSize / 2:
        /// MapSize 4 gives 2 down to -2, and an odd MapSize 5 gives 2 down to -3. A null code makes
        /// every entry empty.
        /// </summary>
        public void FillMap(string code)
        {
            for (var x = 0; x <= MapSize.x; x++)
            {
                for (var y = 0; y <= MapSize.y; y++)
                {
                    if (code != null)
                        AddTile(code,
                            new Point(+(MapSize.x / 2) - x, +(MapSize.y / 2) - y));
                    else
                        AddTile(
                            new Point(+(MapSize.x / 2) - x, +(MapSize.y / 2) - y));
                }
            }
        }

        public void FillMap()
        {
            FillMap(null);
        }

        /// <summary>
        /// Only Root-typed cells get borders, so border cells placed during the loop are not
        /// expanded.
        /// </summary>
        public void CloseAllTile()
        {
            // Keys are snapshotted with ToList because AddBorder changes Map while the loop runs.
            foreach (var tile in Map.Keys.ToList())
            {
                if (Map[tile] != null && Map[tile].TileType == Enums.GenerationTileType.Root)
                    AddBorder(Map[tile].Location);
            }
        }

        /// <summary>
        /// Smooths in place, row by row, so a cell changed earlier in the pass already counts for
        /// later neighbours. More than four wall neighbours makes a wall, fewer than four clears
        /// it, and exactly four leaves it unchanged.
        /// </summary>
        private void SmoothMap(int[,] RndMap)
        {
            for (var x = 0; x < MapSize.x; x++)
            {
                for (var y = 0; y < MapSize.y; y++)
                {
                    var neighbourWallTiles = GetSurroundingWallCount(x, y, RndMap);

                    if (neighbourWallTiles > 4)
                        RndMap[x, y] = 1;
                    else if (neighbourWallTiles < 4)
                        RndMap[x, y] = 0;
                }
            }
        }

        /// <summary>
        /// Counts the eight neighbours and counts each position outside the array as a wall. A
        /// corner such as (0,0) has five outside neighbours, so smoothing always sets it to 1.
        /// </summary>
        private int GetSurroundingWallCount(int gridX, int gridY, int[,] RndMap)
        {
            var wallCount = 0;
            for (var neighbourX = gridX - 1; neighbourX <= gridX + 1; neighbourX++)
            {
                for (var neighbourY = gridY - 1; neighbourY <= gridY + 1; neighbourY++)
                {
                    if (neighbourX >= 0 && neighbourX < MapSize.x && neighbourY >= 0 && neighbourY < MapSize.y)
                    {
                        if (neighbourX != gridX || neighbourY != gridY)
                        {
                            wallCount += RndMap[neighbourX, neighbourY];
                        }
                    }
                    else
                    {
                        wallCount++;
                    }
                }
            }

            return wallCount;
        }

        /// <summary>
        /// With offsets from -1 to 1 only the four orthogonal steps pass: (1,0) and (0,-1) return
        /// true, while (0,0), (1,1) and (1,-1) return false. The MapSize test only matters for
        /// sizes of 1 or less.
        /// </summary>
        private bool FourDirectionIndex(int _x, int _y)
        {
            if (_x >= MapSize.x || _y >= MapSize.y ||
                _x == 0 && _y == 0 ||
                _x == _y ||
                _x == -_y ||
                -_x == _y)
                return false;
            else return true;
        }

        /// <summary>
        /// Records positions absent from Map as null, so the returned segment always has the four
        /// orthogonal neighbour keys.
        /// </summary>
        private Dictionary<Point, TileData> GetMapSegment(Point center)
        {
            Dictionary<Point, TileData> MapSegment = new Dictionary<Point, TileData>();
            for (var x = -1; x < 2; x++)
            {
                for (var y = -1; y < 2; y++)
                {
                    if (FourDirectionIndex(x, y))
                    {
                        var _x = center.X + x;
                        var _y = center.Y + y;
                        var p = new Point(_x, _y);
                        if (Map.ContainsKey(p))
                        {
                            MapSegment.Add(p, Map[p]);
                        }
                        else
                        {
                            MapSegment.Add(p, null);
                        }
                    }
                }
            }

            return MapSegment;
        }


        /// <summary>
        /// Removes the cell from the BorderTiles list of each root it names, leaving its own
        /// RootTile list as is.
        /// </summary>
        private void RootRemove(TileData tile)
        {
            if (tile != null && tile.RootTile != null)
                foreach (var t in tile.RootTile)
                {
                    if (t.BorderTiles.Contains(tile))
                        t.BorderTiles.Remove(tile);
                }
        }


        /// <summary>
        /// Index (i, j) maps to point (MapSize.x/2 - i, MapSize.y/2 - j). With MapSize 20, i runs
        /// from 1 to 19 and x from 9 down to -9, so the x = 10 and x = -10 columns that FillMap
        /// creates are never written. inverse places the 0 cells instead of the 1 cells.
        /// </summary>
        private void CreateNoiseMap(int[,] noiseMap, bool inverse, bool UseRule, string code)
        {
            for (var i = 1; i < MapSize.x; i++)
            {
                for (var j = 1; j < MapSize.y; j++)
                {
                    Point p = new Point();
                    if (!inverse)
                    {
                        if (noiseMap[i, j] == 1)
                            p = new Point(MapSize.x / 2 - i, MapSize.y / 2 - j);
                        else
                            continue;
                    }
                    else
                    {
                        if (noiseMap[i, j] == 0)
                            p = new Point(MapSize.x / 2 - i, MapSize.y / 2 - j);
                        else
                            continue;
                    }

                    // With UseRule the code is a preset name, and each cell gets a random model
                    // from its rule followed by its borders.
                    if (UseRule)
                    {
                        var tileRule = GeneratorDataManager.FindTileRule(code);
                        AddTile(tileRule.GetRandomArrayItem(tileRule.Code), p);
                        AddBorder(p);
                    }
                    else
                        AddTile(code, p);
                }
            }
        }

        /// <summary>
        /// The seed comes from UnityEngine.Random, so maps built this way, as in LoadMap, get a
        /// different seed each time.
        /// </summary>
        public TileMap(Vector2Int MapSize)
        {
            this.MapSize = MapSize;
            Seed = UnityEngine.Random.Range(1f, 100000000f).ToString();
        }

        public TileMap(Vector2Int MapSize, string Seed)
        {
            this.MapSize = MapSize;
            this.Seed = Seed;
            Map = new Dictionary<Point, TileData>();
        }


        /// <summary>
        /// Samples Perlin values like AddPerlinRandom but returns them raw, roughly between 0 and
        /// 1; index 0 entries stay 0.
        /// </summary>
        public float[,] HeightMapPerlin(float scale, Vector2Int offset)
        {
            var HeightMapPer = new float[MapSize.x, MapSize.y];
            for (var i = 1; i < MapSize.x; i++)
            {
                for (var j = 1; j < MapSize.y; j++)
                {
                    var sampleX = i / (float) MapSize.x * scale + offset.x;
                    var sampleY = j / (float) MapSize.y * scale + offset.y;
                    HeightMapPer[i, j] = Mathf.PerlinNoise(sampleX, sampleY);
                }
            }

            return HeightMapPer;
        }
    }
}
