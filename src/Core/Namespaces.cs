// Namespaces that game files import but that hold no types of their own.
namespace Core.Interfaces
{
}

namespace Core.Events
{
}

namespace Core.Buildings
{
}

namespace Core.Constants
{
}
