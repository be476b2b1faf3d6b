// A namespace that CreateForest imports; it holds no types of its own.
namespace WorldMap
{
}
