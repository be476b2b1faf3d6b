/*
 * Ties a perk code to the map points, castle ids and building codes it covers. Every constructor
 * starts the castle and building lists empty, and AddArea grows the point list without repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core
{
    public class AreaEffect
    {
        public AreaEffect()
        {
            Locations = new List<Point>();
            Castles = new List<Guid>();
            Buildings = new List<string>();
        }
        public AreaEffect(string perkCode, List<Point> roadTiles)
        {
            this.PerkCode = perkCode;
            // The caller's list is stored as is, not copied, so later AddArea calls also change
            // the list the caller passed in.
            Locations = roadTiles;
            Castles = new List<Guid>();
            Buildings = new List<string>();
        }
        public AreaEffect(string perkCode)
        {
            this.PerkCode = perkCode;
            Locations = new List<Point>();
            Castles = new List<Guid>();
            Buildings = new List<string>();
        }

        public string PerkCode { get; }
        public List<Point> Locations { get; set; }
        public List<Guid> Castles { get; set; }

        public List<string> Buildings { get; set; }

        public void AddArea(List<Point> area)
        {
            foreach (var point in area)
            {
                // Points already present are skipped. A point repeated inside area is also added
                // only once, because Locations grows as the loop runs.
                if(!Locations.Contains(point))
                    Locations.Add(point);
            }
        }
    }
}
