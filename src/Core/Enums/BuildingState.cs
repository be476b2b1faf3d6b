namespace Core.Enums
{
    public enum BuildingState
    {
        // Draft first: the building views poll their part's state from the default, so a part alive from the start
        // must differ from it.
        Draft,
        Alive,
        Destroyed,
        InConstruction,
        InConstructionDestroyed
    }
}
