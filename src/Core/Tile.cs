using System.Collections.Generic;
using System.Linq;
using Core.Enums;
using Core.Extensions;
using GameData;
using Utils;

namespace Core
{
    /// <summary>
    /// A placed card on the board with the parts and buildings it brought.
    /// </summary>
    public class Tile
    {
        private readonly Stage _stage;

        /// <summary>
        /// Set while an orc mage holds the tile; spells and curses skip locked tiles.
        /// </summary>
        public bool isLocked;

        public Tile(Stage stage)
        {
            _stage = stage;
        }

        public Point Location { get; private set; }
        public TileModel TileModel { get; private set; }
        public CardRotation CardRotation { get; private set; }

        /// <summary>
        /// True until the tile is settled with a model.
        /// </summary>
        public bool IsEmpty => TileModel == null;

        /// <summary>
        /// The tile's buildings other than castle and road parts.
        /// </summary>
        public List<Building> Buildings { get; } = new List<Building>();
        public List<CastlePart> CastleParts { get; } = new List<CastlePart>();
        public List<RoadPart> RoadParts { get; } = new List<RoadPart>();

        /// <summary>
        /// Takes the castle parts the stage registered for this location, and registers the road
        /// parts and buildings with the stage.
        /// </summary>
        public void Settle(Point location, string tileCode, CardRotation cardRotation)
        {
            Location = location;
            TileModel = GameDataManager.Tiles[tileCode];
            CardRotation = cardRotation;

            CastleParts.AddRange(TileModel.CastleParts.Select(x => _stage.CastleParts[location.GetCode(x.Code)]));

            foreach (var model in TileModel.Buildings.Where(x => x.Type == BuildingType.Road))
            {
                var roadPart = new RoadPart(location, model);
                RoadParts.Add(roadPart);
                _stage.RoadParts.Add(roadPart.Code, roadPart);
            }

            foreach (var model in TileModel.InnerBuildings)
            {
                var building = new Building(location, model);
                Buildings.Add(building);
                _stage.AddBuilding(building);
            }
        }
    }
}
