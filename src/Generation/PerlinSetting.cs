using System;
using UnityEngine;

namespace Generation
{
    /// <summary>
    /// Inspector settings of the Perlin noise: cells below Procent/100 are set; Scale stretches
    /// and Offset shifts the sampled area.
    /// </summary>
    [Serializable]
    public struct PerlinSetting
    {
        public float Procent;
        public float Scale;
        public bool InverseResult;
        public Vector2Int Offset;
    }
}
