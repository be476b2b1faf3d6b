namespace Core.Enums
{
    public enum BuildingState
    {
        Alive,
        Destroyed,
        Draft,
        InConstruction,
        InConstructionDestroyed
    }
}
