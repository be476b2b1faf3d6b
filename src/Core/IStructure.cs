using System;

namespace Core
{
    /// <summary>
    /// A finished group of parts, such as a castle or a road.
    /// </summary>
    public interface IStructure
    {
        Guid Id { get; }

        void OnStructurePartDestroyed();
    }
}
