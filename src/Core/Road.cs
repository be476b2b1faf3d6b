/*
 * A road structure holding its parts under an id. Its part-destroyed handler is empty, so a
 * destroyed part changes nothing on the road.
 */
using System;
using System.Collections.Generic;

namespace Core
{
    public class Road: IStructure
    {
        public Road(Guid id, IList<RoadPart> parts)
        {
            RoadParts = parts;
            Id = id;
        }
        public Guid Id { get; }

        public void OnStructurePartDestroyed()
        {
            
        }

        public IList<RoadPart> RoadParts { get; }
    }
}
