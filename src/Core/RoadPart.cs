/*
 * A structure part owned by a road, always created in the non-draft state.
 */
using GameData;
using SceneMain;

namespace Core
{
    public class RoadPart : StructurePart<Road>
    {
        public RoadPart(Point location, BuildingModel model) : base(location, model, false)
        {
        }
    }
}
