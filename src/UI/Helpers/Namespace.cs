// Declares the namespace UI.Helpers, which OrxPrefab and BaseUnitPrefab2D import; they use nothing from it.
namespace UI.Helpers
{
}
