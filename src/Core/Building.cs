/*
 * A building placed at a map point with a state that starts as Draft or Alive; Restore sets it
 * back to Alive and OnDestroyed marks it Destroyed.
 */
using Core.Enums;
using Core.Extensions;
using GameData;
using SceneMain;

namespace Core
{
    public class Building:IBuilding
    {
        public IBuildingModel Model { get; }
        public BuildingState CurrentState { get; private set; }
        public Point Location { get; }

        /// <summary>
        /// Built on demand from the location and the model code through GetCode.
        /// </summary>
        public string Code => Location.GetCode(Model.Code);

        public Building(Point location, BuildingModel model, bool isDraft = false)
        {
            Location = location;
            Model = model;
            CurrentState = isDraft ? BuildingState.Draft : BuildingState.Alive;
        }

        public virtual void Restore()
        {
            CurrentState = BuildingState.Alive;
        }
        public void OnDestroyed()
        {
            CurrentState = BuildingState.Destroyed;
        }
    }
}
