using UnityEngine;

namespace SceneMain.Containers
{
    /// <summary>
    /// Makes ready units of a kind by unit code at a 3D position (used by SpiralSpawner).
    /// </summary>
    public interface IBaseUnitrContainer<T>
    {
        T CreateAndInit(string code, Vector3 position);
    }
}
