/*
 * Describes one building on a tile card and checks its data. The parameterless constructor gives
 * every instance a fresh Guid Code and empty Sides, Perks, Images and Prefabs collections, so
 * Validate can query Images and Prefabs without null checks as long as no caller assigns null
 * later. Validate reports problems only through Debug.LogError and never throws, so a building
 * with bad data still loads.
 */
using System;
using System.Collections.Generic;
using Core.Enums;
using UnityEngine;

namespace GameData
{
    public class BuildingModel : IBuildingModel
    {
        public Guid Code { get; }
        public BuildingType Type { get; set; }
        public string HouseCode { get; set; }
        public string GoldSpecCode { get; set; }
        public int Health { get; set; }
        public int Priority { get; set; }
        public List<Direction> Sides { get; set; }
        public List<string> Perks { get; set; }
        public ObstacleModel Obstacle { get; set; }
        public Dictionary<CardRotation, string> Images { get; set; }
        public Dictionary<CardRotation, string> Prefabs { get; set; }


        public BuildingModel() {
            // Code has no setter, so the Guid assigned here is the building's only identity and
            // each instance gets its own.
            Code = Guid.NewGuid();
            Sides = new List<Direction>();
            Perks = new List<string>();
            Images = new Dictionary<CardRotation, string>();
            Prefabs = new Dictionary<CardRotation, string>();
        }

        public void Validate(string tileCode, int buildingNumber) {
            if (Type == BuildingType.None) {
                Debug.LogError($"Card '{tileCode}' - Building #'{buildingNumber}' - Please define Building Type!");
            }

            // Roads skip the obstacle and rotation checks; a None type is logged above and still
            // goes through them.
            if (Type == BuildingType.Road) {
                return;
            }

            if (Obstacle != null && string.IsNullOrEmpty(Obstacle.Code)) {
                Debug.LogError($"Card '{tileCode}' - Building #'{buildingNumber}' - Field 'Obstacle.Code' is EMPTY!");
            }

            // Each of the four rotations must appear in Images or in Prefabs; for example,
            // Rotation0 and Rotation90 in Images plus Rotation180 in Prefabs logs only the
            // Rotation270 error.
            if (!Images.ContainsKey(CardRotation.Rotation0) && !Prefabs.ContainsKey(CardRotation.Rotation0)) {
                Debug.LogError($"Card '{tileCode}' - Building #'{buildingNumber}' - Rotation0 is missing!");
            }

            if (!Images.ContainsKey(CardRotation.Rotation90) && !Prefabs.ContainsKey(CardRotation.Rotation90)) {
                Debug.LogError($"Card '{tileCode}' - Building #'{buildingNumber}' - Rotation90 is missing!");
            }

            if (!Images.ContainsKey(CardRotation.Rotation180) && !Prefabs.ContainsKey(CardRotation.Rotation180)) {
                Debug.LogError($"Card '{tileCode}' - Building #'{buildingNumber}' - Rotation180 is missing!");
            }

            if (!Images.ContainsKey(CardRotation.Rotation270) && !Prefabs.ContainsKey(CardRotation.Rotation270)) {
                Debug.LogError($"Card '{tileCode}' - Building #'{buildingNumber}' - Rotation270 is missing!");
            }
        }
    }
}
