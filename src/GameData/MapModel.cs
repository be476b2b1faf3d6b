/*
 * Map layout: the grid defaults to 8 by 8, plus season, weather and the tiles placed at start.
 */
using Core.Enums;

namespace GameData
{
    public class MapModel : IModel
    {
        public string Code { get; set; }
        public int XLength { get; set; } = 8;
        public int YLength { get; set; } = 8;
        public Season Season { get; set; }
        public WeatherType Weather { get; set; }
        public MissionStartTileModel[] StartTiles { get; set; }
    }
}
