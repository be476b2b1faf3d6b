/*
 * Obstacle code and rotation; BuildingModel.Validate requires a non-empty Code.
 */
using Core.Enums;

namespace GameData
{
    public class ObstacleModel
    {
        public string Code { get; set; }
        public CardRotation Rotation { get; set; }
    }
}
