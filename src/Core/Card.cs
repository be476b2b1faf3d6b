/*
 * A card identified by code, with the ground type of each of its four sides.
 */
using System.Collections.Generic;
using Core.Enums;

namespace Core
{
    public class Card
    {
        public Card(string cardCode, GroundType top, GroundType right, GroundType bottom, GroundType left)
        {
            CardCode = cardCode;
          
            // Keyed by Direction so a side's ground type can be read from a direction. The field
            // is readonly, but its entries can still be changed.
            Borders = new Dictionary<Direction, GroundType>()
            {
                    { Direction.Top, top },
                    { Direction.Right, right },
                    { Direction.Bottom, bottom },
                    { Direction.Left, left }
            };
        }
        public string CardCode { get;set;}

        public readonly Dictionary<Direction, GroundType > Borders; 
    }
}
