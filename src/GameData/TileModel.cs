/*
 * Describes one tile: its code, a ground type per side, its tile type, and the buildings on it.
 * CastleParts and InnerBuildings are filtered views of Buildings, rebuilt on each read. Validate
 * reports problems through Unity's Debug.LogError instead of throwing. It checks that castle sides
 * in Sides agree with the sides the castle buildings declare, that castle obstacles are unique by
 * code and rotation, and that no side is claimed twice, and then asks each building to validate
 * itself. BuildingsTypeSorting reduces the building list to a single category.
 */
namespace GameData
{
    using System.Collections.Generic;
    using System.Linq;
    using Core.Enums;

    public class TileModel
    {
        public string Code { get; set; }
        
        /// <summary>
        /// Список типов сторон
        /// </summary>
        public List<GroundType> Sides;
        
        /// <summary>
        /// Тип тайла(бродячий, крепостной)
        /// </summary>
        public TileType TileType { get; set; }
        
        public bool ToppingAllowed { get; set; }
        
        /// <summary>
        /// Строения на данном тайле
        /// </summary>
        public List<BuildingModel> Buildings { get; set; }
        
        /// <summary>
        /// Строения на данном тайле - только крепость
        /// </summary>
        public List<BuildingModel> CastleParts => Buildings.Where(x => x.Type == BuildingType.Castle).ToList();
        
        /// <summary>
        /// Строения на данном тайле - только не крепость и не дорога
        /// </summary>
        public List<BuildingModel> InnerBuildings => Buildings.Where(x => x.Type != BuildingType.Castle && x.Type != BuildingType.Road).ToList();

        public TileModel()
        {
            // Both lists start empty, so the filters and Validate meet null only if a caller
            // replaces them.
            Sides = new List<GroundType>();
            Buildings = new List<BuildingModel>();
        }

        public void Validate()
        {
            if (string.IsNullOrEmpty(Code))
            {
                UnityEngine.Debug.LogError($"Field 'Code' is EMPTY!");
                // Only this check stops validation; every later check logs its error and carries
                // on.
                return;
            }
            
            // Проверка сторон
            if (!Sides.Any())
            {
                UnityEngine.Debug.LogError($"{GetType().Name} '{Code}' - Field 'Sides' is REQUIRED!");
            }

            // Example: Sides holding two Castle entries, with castle buildings declaring two sides
            // in total, passes; a third declared side gives 2 against 3 and logs the error.
            if (Sides.Count(x => x == GroundType.Castle) !=
                CastleParts.SelectMany(x => x.Sides).Count())
            {
                UnityEngine.Debug.LogError($"{GetType().Name} '{Code}' - Field 'Sides' has unsufficient castle sides according to castles declared!");
            }
            
            // Uniq
            var uniqs = CastleParts.Select(x => x.Obstacle.Code + "_" + x.Obstacle.Rotation).ToList();
            if (uniqs.Count > uniqs.Distinct().Count())
            {
                UnityEngine.Debug.LogError($"{GetType().Name} '{Code}' - Field 'CastleParts': Each castle must have unique Obstacle with rotation!");
            }
            
            var uniqSides = new List<Direction>();
            
            for (var index = 0; index < CastleParts.Count; index++)
            {
                // Валидация одной башни
                var building = CastleParts[index];
                
                foreach (var side in building.Sides)
                {
                    // The direction is cast to int as an index into Sides, so a value at or beyond
                    // Sides.Count throws here instead of logging.
                    if (Sides[(int)side] != GroundType.Castle)
                    {
                        UnityEngine.Debug.LogError($"{GetType().Name} '{Code}' - Field 'Castle.Sides' (side {side}) has no matching Ground type in 'Sides'!");
                    }
                    
                    if (uniqSides.Contains(side))
                    {
                        UnityEngine.Debug.LogError($"{GetType().Name} '{Code}' - Field 'Castle.Sides' contains duplicate side {side}!");
                    }
                    else
                    {
                        uniqSides.Add(side);
                    }
                }
                
                // Castle buildings are numbered by their position within CastleParts, counting
                // from 1.
                building.Validate(Code, index + 1);
            }

            // Валидация остальных зданий
            for (var i = 0; i < Buildings.Count; i++)
            {
                // Every building, castles included, is validated here with its index in the full
                // Buildings list, so each castle is checked a second time under a different
                // number.
                Buildings[i].Validate(Code, i+1);
            }
        }
        
        /// <summary>
        /// Priority is Castle, then Road, then Other: a tile with both castle and road buildings
        /// reports Castle, and an empty Buildings list gives Other.
        /// </summary>
        public BuildingType BuildingsTypeSorting()
        {
            if (Buildings.Any(x => x.Type == BuildingType.Castle)) 
                return BuildingType.Castle;
            
            if (Buildings.Any(x => x.Type == BuildingType.Road))
                return BuildingType.Road;
            
            return BuildingType.Other;
        }
    }
}
