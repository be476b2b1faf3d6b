using Core.Enums;
using Core.Extensions;
using GameData;

namespace Core
{
    /// <summary>
    /// A part of a castle or road on one tile. It is in construction until its group is closed,
    /// then it belongs to the finished structure.
    /// </summary>
    public abstract class StructurePart<T> : IBuilding where T : class, IStructure
    {
        protected StructurePart(Point location, BuildingModel model, bool isDraft)
        {
            Location = location;
            Model = model;
            CurrentState = isDraft ? BuildingState.Draft : BuildingState.InConstruction;
        }

        public IBuildingModel Model { get; }
        public BuildingState CurrentState { get; private set; }
        public Point Location { get; }
        public string Code => Location.GetCode(Model.Code);

        /// <summary>
        /// Null until the group of parts is closed.
        /// </summary>
        public T Structure { get; protected set; }

        public bool IsDestroyed => CurrentState == BuildingState.Destroyed || CurrentState == BuildingState.InConstructionDestroyed;

        public bool IsInConstruction => CurrentState == BuildingState.InConstruction || CurrentState == BuildingState.InConstructionDestroyed;

        /// <summary>
        /// A part still in construction keeps that mark when destroyed; the structure is told after
        /// the state changes.
        /// </summary>
        public virtual void OnDestroyed()
        {
            CurrentState = IsInConstruction ? BuildingState.InConstructionDestroyed : BuildingState.Destroyed;
            Structure?.OnStructurePartDestroyed();
        }

        public virtual void Restore()
        {
            CurrentState = CurrentState == BuildingState.InConstructionDestroyed ? BuildingState.InConstruction : BuildingState.Alive;
        }

        /// <summary>
        /// Joins the finished structure and ends construction; a part destroyed meanwhile stays
        /// destroyed.
        /// </summary>
        public virtual void OnGroupFinished(Stage stage, T structure)
        {
            Structure = structure;
            CurrentState = IsDestroyed ? BuildingState.Destroyed : BuildingState.Alive;
        }
    }
}
