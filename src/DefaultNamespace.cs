// Declares the namespace DefaultNamespace, which PointOrxDetector imports; it uses nothing from it.
namespace DefaultNamespace
{
}
