/*
 * A mission card built from the card model found by code, with an optional use limit that counts
 * down each time TryExhaust is called.
 */
using System;
using System.Linq;
using Core.Enums;
using GameData;
using UnityEngine;
using Utils;
using Random = System.Random;

namespace Core
{
    public class MissionCard
    {
        public CardModel CardModel { get; }
        public Guid Id { get; }
        /// <summary>
        /// Null means the card has no use limit.
        /// </summary>
        public int? UseCountLeft { get; private set; }

        /// <summary>
        /// True only when a limit exists and it has reached 0.
        /// </summary>
        public bool CanExhaust => UseCountLeft.HasValue && UseCountLeft.Value==0;

        public bool ForcedExhaust;
        
        public MissionCard(Guid id, string cardCode)
        {
            Id = id;
            CardModel = GameDataManager.Cards[cardCode];
            UseCountLeft = CardModel.UseCount;
        }

        /// <summary>
        /// With UseCount 2, the calls return false, then true, then throw. Cards without a limit
        /// always return false.
        /// </summary>
        public bool TryExhaust()
        {
            if (UseCountLeft == 0)
                throw new ArgumentOutOfRangeException("MissionCard UseCount value is 0.");

            if (UseCountLeft.HasValue)
            {
                UseCountLeft -= 1;
                return UseCountLeft == 0;
            }

            return false;
        }
        
        public bool HasBuildingType(BuildingType buildingType)
        {
            // False when no tile entry exists for the card's code.
            return GameDataManager.Tiles.ContainsKey(CardModel.Code) && GameDataManager.Tiles[CardModel.Code].Buildings.Any(y => y.Type == buildingType);
        }
    }
}
