using System;
using System.Collections.Generic;
using Core.Enums;

namespace GameData
{
    /// <summary>
    /// A building of a tile as the game reads it.
    /// </summary>
    public interface IBuildingModel
    {
        Guid Code { get; }
        BuildingType Type { get; }
        string HouseCode { get; }
        string GoldSpecCode { get; }
        int Health { get; }
        int Priority { get; }
        List<Direction> Sides { get; }
        List<string> Perks { get; }
        ObstacleModel Obstacle { get; }
        Dictionary<CardRotation, string> Images { get; }
        Dictionary<CardRotation, string> Prefabs { get; }
    }
}
