// Declares the namespace SceneMain.UI.Tile, which HandCardPrefab and RoadPartPrefab import; they use nothing from it.
namespace SceneMain.UI.Tile
{
}
