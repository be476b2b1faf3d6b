/*
 * Holds one mission's board and card piles and changes them as cards are drawn and played. The
 * constructor shuffles the start deck into DeckCards, draws the opening hand and places the start
 * tile at the origin. AddTile checks where a tile may go, registers its castle parts, settles it
 * and opens the free neighbours. It then closes finished castles and roads into Castle and Road
 * objects, merging castles that share towers and adding gold generators, and each of these steps
 * reports to MainController. Card guids move between DeckCards, HandCards and DiscardedCards, and
 * the discard pile is reshuffled back into the deck whenever the deck runs out.
 * RecalculateAreaEffects rebuilds the building area effects and applies their perks to every
 * castle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Enums;
using Core.Extensions;
using Core.Helpers;
using GameData;
using JetBrains.Annotations;
using SceneMain;
using UnityEngine;
using Utils;

namespace Core
{
    public class Stage
    {
        /// <summary>
        /// Board bounds used by TryAddAvailableLocation, which rejects a point when |X| &gt;
        /// _xLength or |Y| &gt; _yLength; with XLength 3 a new location's X must lie in -3..3.
        /// </summary>
        private readonly int _xLength, _yLength;
        /// <summary>
        /// Free points where a non-neutral tile may be placed; a point leaves the list when a tile
        /// is added there. GetAvailableRotations returns nothing for any point not in it.
        /// </summary>
        private readonly List<Point> _availableLocations = new List<Point>(); //List of available location where we can put new card
        /// <summary>
        /// The constructor requires the map to define a start tile at this point, otherwise it
        /// throws.
        /// </summary>
        private readonly Point _startLocation = new Point(0, 0);

        /// <summary>
        /// Occupied board points, filled by AddTile and emptied by RemoveTile when a destructible
        /// neighbour is removed.
        /// </summary>
        public Dictionary<Point, Tile> Tiles { get; } = new Dictionary<Point, Tile>();


        /// <summary>
        /// Keyed by a fresh Guid made when a group of castle sides is finished; TryUnionCastles
        /// replaces merged entries with one new castle.
        /// </summary>
        public readonly Dictionary<Guid, Castle> Castles = new Dictionary<Guid, Castle>();
        public readonly Dictionary<Guid, Road> Roads = new Dictionary<Guid, Road>();

        /// <summary>
        /// Keyed by part code; TryCloseCastles and TryCloseRoads look parts up here by side code,
        /// so a finished side whose part was never added throws KeyNotFoundException. Adding a
        /// duplicate code throws from Dictionary.Add.
        /// </summary>
        public readonly Dictionary<string, CastlePart> CastleParts = new Dictionary<string, CastlePart>();
        public readonly Dictionary<string, RoadPart> RoadParts = new Dictionary<string, RoadPart>();
        public readonly Dictionary<string, Building> Buildings = new Dictionary<string, Building>();
        public readonly Dictionary<string, Tower> Towers = new Dictionary<string, Tower>();

        /// <summary>
        /// One camp per point; AddCamp replaces an existing entry.
        /// </summary>
        public readonly Dictionary<Point, Camp> Camps = new Dictionary<Point, Camp>();

        /// <summary>
        /// Used AreaEffect from buildings, key is the building code.
        /// </summary>
        private Dictionary<string, AreaEffect> _areaEffects = new Dictionary<string, AreaEffect>();

        /// <summary>
        /// Every card instance of the mission by guid; the three piles below hold only guids that
        /// point into this dictionary. An exhausted or burned card stays here after leaving the
        /// piles.
        /// </summary>
        public Dictionary<Guid, MissionCard> MissionCards = new Dictionary<Guid, MissionCard>();
        public readonly List<Guid> DeckCards = new List<Guid>();
        public readonly List<Guid> DiscardedCards = new List<Guid>();
        public readonly List<Guid> HandCards = new List<Guid>();

        /// <summary>
        /// Each generator gets its own new Guid key in AddGoldGenerator, so the same generator
        /// object added twice gets two entries.
        /// </summary>
        public readonly Dictionary<Guid, GoldGenerator> GoldGenerators = new Dictionary<Guid, GoldGenerator>();

        /// <summary>
        /// Each start card gets a new guid, so duplicate codes in startDeck become separate cards.
        /// </summary>
        public Stage(MapModel currentMap, [NotNull] string[] startDeck)
        {
            _xLength = currentMap.XLength;
            _yLength = currentMap.YLength;

            // Shuffles by sorting on random keys; LINQ to Objects computes each element's key
            // once, so the order is a single random permutation.
            var rnd = new System.Random();
            foreach (var cardCode in startDeck.OrderBy(x => rnd.Next()))
            {
                // A missing card code is only logged; the card is still created with that code.
                if (!GameDataManager.Cards.ContainsKey(cardCode))
                {
                    Debug.LogError("Missing card type " + cardCode + " in the Cards.YAML!");
                }

                var guid = Guid.NewGuid();
                MissionCards.Add(guid, new MissionCard(guid, cardCode));
                DeckCards.Add(guid);
            }

            // The opening hand is drawn before the start tile exists; drawing does not depend on
            // the board.
            DrawCards(GameDataManager.Settings.StartHandCount);

            // Must come before AddTile, which throws "Too far from other tiles!" for a non-neutral
            // tile at a point not in _availableLocations.
            _availableLocations.Add(_startLocation);
            var missionStartTileModel = currentMap.StartTiles.FirstOrDefault(x => x.Point == _startLocation);
            if (missionStartTileModel != null)
            {
                AddTile(missionStartTileModel.TileCode, missionStartTileModel.CardRotation, _startLocation);
            }
            else
            {
                throw new NotImplementedException($"Invalid map - {currentMap.Code}! Start Tile at location {_startLocation} is missing!");
            }
        }

        /// <summary>
        /// Draws up to count cards, refilling the deck from the shuffled discard pile when the deck
        /// alone cannot cover the draw or would be left empty. Example: deck 2, discard 5, count 4:
        /// 4 are drawn, the 2 deck cards are taken, the discard is moved, then 2 more are taken
        /// from the reshuffled cards.
        /// </summary>
        public void DrawCards(int count)
        {
            // Caps the draw at the cards left in deck and discard together; with both empty
            // nothing is drawn, whatever the count.
            var deckTotalCardsCount = DeckCards.Count + DiscardedCards.Count;
            var drawnCardsCount = deckTotalCardsCount < count ? deckTotalCardsCount : count;

            // Takes from the front of DeckCards, so draw order is the list order; the chosen cards
            // stay in DeckCards until the final loop.
            var drawnCardGuids = DeckCards.Take(drawnCardsCount).Select(x => x).ToList();

            // Also true when the draw would empty the deck exactly, so the discard is reshuffled
            // in even when no extra card is needed. The appended cards come after the ones already
            // taken.
            if (DeckCards.Count - drawnCardsCount <= 0)
            {
                MoveDiscardToDesk();
            }

            // Fills the shortfall from the cards just moved in from the discard, skipping the ones
            // already chosen.
            if (drawnCardGuids.Count < drawnCardsCount)
            {
                var restCards = DeckCards
                    .Where(x => !drawnCardGuids.Contains(x))
                    .Take(drawnCardsCount - drawnCardGuids.Count)
                    .Select(x => x)
                    .ToArray();
                drawnCardGuids.AddRange(restCards);
            }

            foreach (var drawnCard in drawnCardGuids)
            {
                HandCards.Add(drawnCard);
                DeckCards.Remove(drawnCard);
            }
        }

        /// <summary>
        /// Draws up to count random deck cards whose MissionCard has the given building type. Only
        /// DeckCards is searched: the discard pile is not used and no reshuffle happens, so fewer
        /// cards, or none, may be drawn.
        /// </summary>
        public void DrawCardsFromDraw(int count, BuildingType buildingType)
        {
            var filteredCards = MissionCards
                .Where(x => DeckCards.Contains(x.Key) && x.Value.HasBuildingType(buildingType))
                .OrderBy(x => Guid.NewGuid())
                .ToList();

            if (count > 0 && filteredCards.Any())
            {
                var drawCount = Math.Min(count, filteredCards.Count);
                for (int i = 0; i < drawCount; i++)
                {
                    var guid = filteredCards[i].Key;
                    HandCards.Add(guid);
                    DeckCards.Remove(guid);
                }
            }
        }

        /// <summary>
        /// Discards with exhaust allowed and refills the hand with RedrawHandCount cards once the
        /// hand is empty.
        /// </summary>
        public void DiscardCard(Guid handCardGuid)
        {
            DiscardInner(handCardGuid, true);
            if (HandCards.Count < 1)
            {
                DrawCards(GameDataManager.Settings.RedrawHandCount);
            }
        }

        /// <summary>
        /// Discard the card from player hand into discard pile.
        /// </summary>
        private void DiscardInner(Guid handCardGuid, bool withExhaust)
        {
            // An empty guid is ignored, so callers can pass Guid.Empty for "no card".
            if (handCardGuid == Guid.Empty)
            {
                return;
            }

            // Throws KeyNotFoundException for a guid that is not in MissionCards.
            var card = MissionCards[handCardGuid];

            // With withExhaust false TryExhaust is never called. When it returns true the card
            // goes to no pile: it is only removed from the hand below, and it stays in
            // MissionCards.
            if (!withExhaust || !card.TryExhaust())
            {
                DiscardedCards.Add(handCardGuid);

                // An empty deck is refilled at once, so discarding into an empty deck sends this
                // very card, shuffled with the rest of the discard, straight back into the deck.
                if (DeckCards.Count <= 0)
                {
                    MoveDiscardToDesk();
                }
            }

            // List.Remove does not throw for a guid that is not in the hand.
            HandCards.Remove(handCardGuid);
        }

        /// <summary>
        /// Counts only deck and discard; hand cards are not counted, so a full hand with an empty
        /// deck and discard returns false.
        /// </summary>
        public bool CanResetHand()
        {
            var totalCardsCount = DeckCards.Count + DiscardedCards.Count;
            return totalCardsCount > 0;
        }

        /// <summary>
        /// Reset the hand by discard the whole hand and draw new cards from deck.
        /// </summary>
        public void ResetHand()
        {
            // Copied because DiscardInner removes from HandCards, and changing the list while
            // enumerating it would throw InvalidOperationException.
            var handCards = HandCards.ToArray();
            foreach (var handCardGuid in handCards)
            {
                // No exhausting here, so every hand card goes to the discard pile.
                DiscardInner(handCardGuid, false);
            }

            DrawCards(GameDataManager.Settings.RedrawHandCount);
        }

        /// <summary>
        /// Add a tile to board by build - the tile is new and need to be settled and we need to recalculate all. 
        /// </summary>
        /// <param name="tileCode">Tile code</param>
        /// <param name="rotation"></param>
        /// <param name="location">Location of the card.</param>
        public void AddTile(string tileCode, CardRotation rotation, Point location)
        {
            // Checks run in this order and throw before anything changes: unknown code, then
            // placement rule, then an occupied point.
            if (!GameDataManager.Tiles.ContainsKey(tileCode))
            {
                throw new Exception("Missing TILE " + tileCode + " in the Tiles.YAML!");
            }

            var tileModel = GameDataManager.Tiles[tileCode];
            // Neutral tiles skip the adjacency rule and may go on any unoccupied point.
            if (!_availableLocations.Contains(location) && !tileModel.IsNeutral())
            {
                throw new Exception("Too far from other tiles!");
            }

            if (Tiles.ContainsKey(location))
            {
                throw new Exception("Already added!");
            }

            //Add CastleParts
            var castleParts = tileModel.CastleParts;
            // Castle parts are registered before settling, because TryCloseCastles below looks
            // them up in CastleParts by side code.
            foreach (var part in castleParts)
            {
                var castlePart = new CastlePart(location, part, false);
                AddCastlePart(castlePart);
            }

            //Create new Tile and settle it.
            var newTile = new Tile(this);
            // The tile is put in Tiles before Settle, and the point is taken out of the free
            // locations.
            Tiles.Add(location, newTile);
            _availableLocations.Remove(location);
            Tiles[location].Settle(location, tileCode, rotation);

            // Only non-neutral tiles open their neighbours and close castles and roads; a neutral
            // tile changes neither.
            if (!tileModel.IsNeutral())
            {
                TryAddAvailableLocation(location.GetTop());
                TryAddAvailableLocation(location.GetRight());
                TryAddAvailableLocation(location.GetBottom());
                TryAddAvailableLocation(location.GetLeft());

                TryCloseCastles(location);
                TryCloseRoads(location);
            }
        }

        /// <summary>
        /// Get location, where we can put card.
        /// </summary>
        public List<Point> GetSuitableLocations(CardModel cardModel)
        {
            var points = new List<Point>();
            switch (cardModel.CardType)
            {
                case CardType.Tile:
                    foreach (var availableLocation in _availableLocations)
                    {
                        var rotations = GetAvailableRotations(cardModel.Code, availableLocation);
                        if (rotations.Any())
                        {
                            points.Add(availableLocation);
                        }
                    }

                    break;
                case CardType.Spell:
                case CardType.Curse:
                    foreach (var tile in Tiles)
                    {
                        if (tile.Value.TileModel != null && tile.Value.TileModel.ToppingAllowed && !tile.Value.isLocked)
                        {
                            points.Add(tile.Key);
                        }
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return points;
        }

        /// <summary>
        /// Uses the same filter as the spell and curse branch of GetSuitableLocations, without
        /// needing a card model.
        /// </summary>
        public List<Point> GetSuitableSpellLocations()
        {
            var points = new List<Point>();
            foreach (var tilePair in Tiles)
            {
                if (tilePair.Value.TileModel != null && tilePair.Value.TileModel.ToppingAllowed && !tilePair.Value.isLocked)
                {
                    points.Add(tilePair.Key);
                }
            }

            return points;
        }

        /// <summary>
        /// Lists the rotations of cardCode whose four sides match the ground types of the occupied
        /// neighbours at a free location. A point that is not free returns an empty list.
        /// </summary>
        public List<CardRotation> GetAvailableRotations(string cardCode, Point location)
        {
            var rotations = new List<CardRotation>();
            if (!_availableLocations.Contains(location))
            {
                return rotations;
            }

            // Each non-empty neighbour gives the side index that faces this location: the top
            // neighbour reads index 2, right 3, bottom 0, left 1. A side of GroundType.None is not
            // recorded, so it matches anything.
            var externalBorders = new Dictionary<Direction, GroundType>();
            var top = location.GetTop();
            if (Tiles.ContainsKey(location.GetTop()) && !Tiles[top].IsEmpty)
            {
                TryAddExternalBorder(externalBorders, Direction.Top, Tiles[top].TileModel.GetGroundType(Tiles[top].CardRotation, 2));
            }

            var right = location.GetRight();
            if (Tiles.ContainsKey(right) && !Tiles[right].IsEmpty)
            {
                TryAddExternalBorder(externalBorders, Direction.Right, Tiles[right].TileModel.GetGroundType(Tiles[right].CardRotation, 3));
            }

            var bottom = location.GetBottom();
            if (Tiles.ContainsKey(bottom) && !Tiles[bottom].IsEmpty)
            {
                TryAddExternalBorder(externalBorders, Direction.Bottom, Tiles[bottom].TileModel.GetGroundType(Tiles[bottom].CardRotation, 0));
            }

            var left = location.GetLeft();
            if (Tiles.ContainsKey(left) && !Tiles[left].IsEmpty)
            {
                TryAddExternalBorder(externalBorders, Direction.Left, Tiles[left].TileModel.GetGroundType(Tiles[left].CardRotation, 1));
            }

            // Throws KeyNotFoundException for an unknown card code.
            var tileModel = GameDataManager.Tiles[cardCode];
            foreach (CardRotation rotation in Enum.GetValues(typeof(CardRotation)))
            {
                // A side scores when no border is recorded in that direction or when the ground
                // types are equal; a rotation is kept only when all four sides score. With no
                // recorded borders every CardRotation value is returned.
                var score = 0;
                for (var i = 0; i < 4; i++)
                {
                    if (!externalBorders.ContainsKey((Direction)i) || externalBorders[(Direction)i] == tileModel.GetGroundType(rotation, i))
                    {
                        score++;
                    }
                }

                if (score == 4)
                {
                    rotations.Add(rotation);
                }
            }

            // For these codes only the first matching rotation is kept, so they are offered at
            // most one orientation; an empty list stays empty.
            switch (cardCode)
            {
                case "village_road_straight":
                case "castle_center":
                case "castle_center_town":
                case "castle_connector":
                case "castle_disconnectedside_x2_paral":
                case "road_straight":
                case "tavern_road_straight":
                case "lumberjack_road_straight":
                case "field_road_straight":
                case "mine_road_straight":
                case "road_crossway_x4":
                case "church":
                case "market":
                case "library":
                case "blacksmith":
                case "metallurgy":
                case "runesmith":
                case "stoneworks":
                    rotations = rotations.Take(1).ToList();
                    break;
            }

            return rotations;
        }

        /// <summary>
        /// Each direction is passed once per GetAvailableRotations call, so Dictionary.Add never
        /// meets a duplicate key here.
        /// </summary>
        private static void TryAddExternalBorder(Dictionary<Direction, GroundType> externalBorders, Direction direction,
            GroundType groundType)
        {
            if (groundType != GroundType.None)
            {
                externalBorders.Add(direction, groundType);
            }
        }

        [Obsolete]
        public void BurnCards()
        {
            if (DeckCards.Count < 1)
            {
                return;
            }

            var cardToBurn = DeckCards.Take(1).Select(x => x).First();
            DeckCards.Remove(cardToBurn);
        }

        /// <summary>
        /// For each castle, perks are updated from the current _areaEffects before the castle
        /// controller upgrades it.
        /// </summary>
        private void ApplyAreaEffects()
        {
            foreach (var castle in Castles.Values)
            {
                UpdateActivatedCastlePerks(castle);
                MainController.Instance.CastleController.Upgrade(castle);
            }
        }

        /// <summary>
        /// Collects the perk code of every area effect covering this castle. A stackable perk is
        /// added once per covering effect, others once. Example: two buildings with the same
        /// stackable perk covering the castle give two TryAddAreaPerk calls; if the perk does not
        /// stack, one call.
        /// </summary>
        private void UpdateActivatedCastlePerks(Castle castle)
        {
            var activatedPerks = new List<string>();
            foreach (var areaEffect in _areaEffects)
            {
                if (areaEffect.Value.Castles.Contains(castle.Id))
                {
                    activatedPerks.Add(areaEffect.Value.PerkCode);
                }
            }

            // Throws KeyNotFoundException if a perk code is missing from GameDataManager.Perks.
            var areaPerks = activatedPerks.Distinct().Select(x => GameDataManager.Perks[x]).ToArray();
            for (var index = 0; index < areaPerks.Length; index++)
            {
                var areaPerk = areaPerks[index];
                var count = activatedPerks.Count(x => x == areaPerk.Code);

                if (areaPerk.CanStack)
                {
                    for (var i = 0; i < count; i++)
                    {
                        castle.TryAddAreaPerk(areaPerk);
                    }
                }
                else
                {
                    castle.TryAddAreaPerk(areaPerk);
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown building code, or when the building's model has no
        /// area-effect perk.
        /// </summary>
        public AreaEffect GetAreaEffectLocations([NotNull] string buildingCode)
        {
            if (!Buildings.ContainsKey(buildingCode))
            {
                return null;
            }

            var building = Buildings[buildingCode];
            return GetAreaEffectLocations(building.Location, building.Model);
        }

        /// <summary>
        /// Builds a square with side 1 + 2 * radius centred on location, with no perk code, castles
        /// or buildings. Radius 1 gives 9 points from (X-1, Y-1) to (X+1, Y+1); radius 0 gives the
        /// point itself; a negative radius gives no points.
        /// </summary>
        public AreaEffect GetAreaEffectLocations(Point location, int radius)
        {
            var areaEffect = new AreaEffect();
            var x = location.X - radius;
            var y = location.Y - radius;

            var areaSize = 1 + 2 * radius;

            for (var i = 0; i < areaSize; i++)
            {
                for (var j = 0; j < areaSize; j++)
                {
                    var p = new Point(x + i, y + j);
                    areaEffect.Locations.Add(p);
                }
            }

            return areaEffect;
        }

        /// <summary>
        /// Uses only the first area-effect perk of the model and always the 3x3 square around
        /// location; returns null when the model has none.
        /// </summary>
        public AreaEffect GetAreaEffectLocations(Point location, IBuildingModel buildingModel)
        {
            AreaEffect areaEffect = null;
            var perkCode = buildingModel.Perks.FirstOrDefault(x => GameDataManager.Perks[x].IsAreaEffect);

            if (perkCode != null)
            {
                areaEffect = new AreaEffect(perkCode);

                var point = location.GetTop();
                areaEffect.Locations.Add(point.GetLeft());
                areaEffect.Locations.Add(point);
                areaEffect.Locations.Add(point.GetRight());

                areaEffect.Locations.Add(location.GetLeft());
                areaEffect.Locations.Add(location);
                areaEffect.Locations.Add(location.GetRight());

                point = location.GetBottom();
                areaEffect.Locations.Add(point.GetLeft());
                areaEffect.Locations.Add(point);
                areaEffect.Locations.Add(point.GetRight());

                // A castle is recorded once, at its first part found inside the area.
                foreach (var castlePair in Castles)
                {
                    foreach (var castlePart in castlePair.Value.CastleParts)
                    {
                        if (areaEffect.Locations.Contains(castlePart.Location))
                        {
                            areaEffect.Castles.Add(castlePair.Key);
                            break;
                        }
                    }
                }

                // Every building in the 3x3 area is recorded.
                foreach (var building in Buildings)
                {
                    if (areaEffect.Locations.Contains(building.Value.Location))
                    {
                        areaEffect.Buildings.Add(building.Key);
                    }
                }
            }

            return areaEffect;
        }

        /// <summary>
        /// Builds a new map of effects from living buildings and replaces _areaEffects wholesale,
        /// so effects of dead or removed buildings disappear before the perks are applied again.
        /// </summary>
        public void RecalculateAreaEffects()
        {
            //recalculate value
            var activations = new Dictionary<string, AreaEffect>();

            foreach (var building in Buildings.Values)
            {
                if (!building.IsAlive())
                {
                    continue;
                }

                var area = GetAreaEffectLocations(building.Code);
                if (area != null)
                {
                    // Keys are building codes taken from Buildings, whose keys are those same
                    // codes, so Add cannot meet a duplicate here.
                    activations.Add(building.Code, area);
                }
            }

            this._areaEffects = activations;
            ApplyAreaEffects();
        }

        /// <summary>
        /// For each newly finished group of castle sides, makes a castle from the registered parts
        /// and tells every part the group is finished.
        /// </summary>
        public void TryCloseCastles(Point point)
        {
            var sideSets = BuildHelper.GetNewlyFinishedBuildings(Tiles, point, BuildingType.Castle);
            foreach (var sideSet in sideSets)
            {
                var castleParts = sideSet.Sides.Select(x => CastleParts[x.Code]).ToList();
                var castle = new Castle(Guid.NewGuid(), castleParts);

                foreach (var castlePart in castleParts)
                {
                    castlePart.OnGroupFinished(this, castle);
                }

                // Added to Castles before TryUnionCastles, which finds the castles to merge by
                // looking up ids in Castles.
                Castles.Add(castle.Id, castle);

                // When a union happens, the union castle is registered with the controller instead
                // of this one.
                if (!TryUnionCastles(castle))
                {
                    MainController.Instance.CastleController.AddCastle(castle);
                }
            }
        }

        /// <summary>
        /// Finds castles linked through towers: from each part, through its towers, to every castle
        /// part of those towers and the Id of that part's Structure. With more than one distinct
        /// id, all parts of those castles are merged into one new castle and the old ones are
        /// removed.
        /// </summary>
        private bool TryUnionCastles(Castle castle)
        {
            var castleIds = castle.CastleParts
                .SelectMany(x => x.Towers)
                .SelectMany(x => x.CastleParts)
                .Select(x => x.Structure.Id)
                .Distinct()
                .ToArray();

            //all castle parts from all castles
            var castleParts = Castles.Values.Where(x => castleIds.Contains(x.Id)).SelectMany(x => x.CastleParts);
            // Materialized before Castles is changed below; the lazy query would otherwise
            // enumerate Castles while it is being modified.
            var newCastleParts = castleParts.Distinct().ToList();

            var isUnion = castleIds.Length > 1;
            if (isUnion)
            {
                var unionCastle = new Castle(Guid.NewGuid(), newCastleParts);
                // Perks of all the merged castles go to the union castle before the old entries
                // are removed.
                unionCastle.UnionCastlePerks(Castles.Where(x => castleIds.Contains(x.Key)).Select(x => x.Value).ToArray());
                Castles.Add(unionCastle.Id, unionCastle);
                MainController.Instance.CastleController.AddCastle(unionCastle);
                MainController.Instance.UnionCastles(unionCastle.Id, castleIds);

                // Every merged part is pointed at the union castle.
                foreach (var castlePart in newCastleParts)
                {
                    castlePart.SetCastle(unionCastle);
                }

                foreach (var castleId in castleIds)
                {
                    Castles.Remove(castleId);
                    MainController.Instance.CastleController.RemoveCastle(castleId);
                }
            }

            return isUnion;
        }

        /// <summary>
        /// For each newly finished road group, makes a Road from the registered parts, then adds a
        /// gold generator worth the part count, doubled at most once.
        /// </summary>
        public void TryCloseRoads(Point point)
        {
            var roadSets = BuildHelper.GetNewlyFinishedBuildings(Tiles, point, BuildingType.Road);
            var addedRoads = new List<Road>();
            foreach (var sideSet in roadSets)
            {
                var roadParts = new List<RoadPart>();
                var road = new Road(Guid.NewGuid(), roadParts);
                foreach (var sideStructure in sideSet.Sides)
                {
                    var roadPart = RoadParts[sideStructure.Code];
                    roadParts.Add(roadPart);
                    roadPart.OnGroupFinished(this, road);
                }

                Roads.Add(road.Id, road);
                addedRoads.Add(road);

                // Several parts can lie on one tile, so locations are made distinct before
                // checking for the double-reward perk. Example: 5 parts over 4 tiles, one of them
                // with a perk_double_road_reward building, gives 10 gold.
                var goldCount = road.RoadParts.Count;
                var locations = road.RoadParts.Select(x => x.Location).Distinct().ToList();

                foreach (var location in locations)
                {
                    // Throws KeyNotFoundException if a road part's location is no longer in Tiles.
                    var hasDoubleRewardPerk = Tiles[location]
                        .Buildings
                        .Any(x => x.Model.Perks.Contains("perk_double_road_reward"));

                    if (hasDoubleRewardPerk)
                    {
                        goldCount *= 2;
                        break;
                    }
                }

                var goldGenerator = new GoldGenerator(goldCount);
                // Registered at the placed point, with the road's tile locations passed as
                // alternative positions.
                AddGoldGenerator(goldGenerator, point, locations);
            }

            // Reports all roads closed by this placement in one call, even when none were closed.
            MainController.Instance.AddRoad(addedRoads);
        }

        /// <summary>
        /// Called for each neighbour of a placed non-neutral tile. On an occupied point it opens
        /// the tile's vault each time this happens and removes a destructible tile, which then
        /// frees that point.
        /// </summary>
        private void TryAddAvailableLocation(Point point)
        {
            if (Tiles.ContainsKey(point))
            {
                var tileModel = Tiles[point].TileModel;
                var vault = tileModel.Buildings.FirstOrDefault(x => x.Type.IsVault());
                if (vault != null)
                {
                    MainController.Instance.OpenVault(vault, Tiles[point]);
                }

                if (tileModel.IsDestructible())
                {
                    RemoveTile(point);
                }
            }

            // The bounds check comes after the vault and removal handling, so those still happen
            // for tiles outside the bounds.
            if (Math.Abs(point.X) > _xLength || Math.Abs(point.Y) > _yLength)
            {
                return;
            }

            if (!Tiles.ContainsKey(point) && !_availableLocations.Contains(point))
            {
                _availableLocations.Add(point);
            }
        }

        /// <summary>
        /// Drops the tile's buildings and road parts from the stage dictionaries, notifies
        /// MainController, then removes the tile. A missing tile is only logged.
        /// </summary>
        private void RemoveTile(Point point)
        {
            if (!Tiles.ContainsKey(point))
            {
                Debug.LogError($"Stage: Trying to remove tile that do not exist {point}!");
                return;
            }

            var rtile = Tiles[point];

            foreach (var building in rtile.Buildings)
            {
                if (Buildings.ContainsKey(building.Code))
                {
                    Buildings.Remove(building.Code);
                }
            }

            foreach (var roadPart in rtile.RoadParts)
            {
                if (RoadParts.ContainsKey(roadPart.Code))
                {
                    RoadParts.Remove(roadPart.Code);
                }
            }

            MainController.Instance.RemoveTile(rtile);
            Tiles.Remove(point);
        }

        /// <summary>
        /// Shuffles the discard and appends it after the cards already in the deck, whose order is
        /// kept, then empties the discard pile.
        /// </summary>
        private void MoveDiscardToDesk()
        {
            var rnd = new System.Random();
            foreach (var guid in DiscardedCards.OrderBy(x => rnd.Next()))
            {
                DeckCards.Add(guid);
            }

            DiscardedCards.Clear();
        }

        /// <summary>
        /// Replaces any camp at this point with a new one built from RoadHelper.GetCloseRoads with
        /// the argument 1.
        /// </summary>
        public Camp AddCamp(Point tilePosition)
        {
            if (Camps.ContainsKey(tilePosition))
            {
                Camps.Remove(tilePosition);
            }

            var roads = RoadHelper.GetCloseRoads(Tiles, tilePosition, 1);

            var camp = new Camp(tilePosition, roads);
            Camps.Add(tilePosition, camp);
            return camp;
        }

        /// <summary>
        /// Shuffles every card not excluded from vaults and offers up to three: any rarity for
        /// Vault, legendary only for LegendaryVault. Fewer are returned when too few match; any
        /// other building type throws.
        /// </summary>
        public List<CardModel> GetCardsToSelect(BuildingType buildingType)
        {
            var allCards = GameDataManager.Cards.Values.Where(x => !x.ExcludeFromVault).OrderBy(x => Guid.NewGuid());

            switch (buildingType)
            {
                case BuildingType.Vault:
                    return allCards.Take(3).Select(x => x).ToList();
                case BuildingType.LegendaryVault:
                    return allCards.Where(x => x.CardRareType == CardRareType.Legendary).Take(3).Select(x => x).ToList();
                default:
                    throw new NotSupportedException($"Stage: GetCardsToSelect invalid buildingType {buildingType}");
            }
        }

        /// <summary>
        /// Add new card to desk.
        /// </summary>
        public void AddCardToDrawDeck(string cardCode)
        {
            var guid = Guid.NewGuid();
            MissionCards.Add(guid, new MissionCard(guid, cardCode));
            DeckCards.Add(guid);
        }

        /// <summary>
        /// Add new card in hand.
        /// </summary>
        public void AddCardToHand(string cardCode)
        {
            var guid = Guid.NewGuid();
            MissionCards.Add(guid, new MissionCard(guid, cardCode));
            HandCards.Add(guid);
        }

        /// <summary>
        /// Dictionary.Add throws for a duplicate building code. A generator is made only when the
        /// model has a GoldSpecCode, and it is placed at the building's location.
        /// </summary>
        public void AddBuilding(Building building)
        {
            Buildings.Add(building.Code, building);

            if (!string.IsNullOrEmpty(building.Model.GoldSpecCode))
            {
                var gold = new GoldGenerator(building);
                AddGoldGenerator(gold, building.Location);
            }
        }

        /// <summary>
        /// The part's generator is added without a point, so it is stored in GoldGenerators but not
        /// sent to the gold generator controller.
        /// </summary>
        public void AddCastlePart(CastlePart castlePart)
        {
            CastleParts.Add(castlePart.Code, castlePart);

            if (!string.IsNullOrEmpty(castlePart.Model.GoldSpecCode))
            {
                var gold = new GoldGenerator(castlePart);
                AddGoldGenerator(gold);
            }
        }

        /// <summary>
        /// The controller is told about the generator only when a point is given;
        /// alternativePositions is passed on as is and may be null.
        /// </summary>
        public void AddGoldGenerator(GoldGenerator goldGenerator, [CanBeNull] Point? point = null, [CanBeNull] IList<Point> alternativePositions = null)
        {
            var guid = Guid.NewGuid();
            GoldGenerators.Add(guid, goldGenerator);

            if (point != null)
            {
                MainController.Instance.GoldGeneratorController.AddGenerator(guid, (Point)point, alternativePositions);
            }
        }
    }
}
