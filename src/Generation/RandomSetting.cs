using System;

namespace Generation
{
    /// <summary>
    /// Inspector settings of the cave (cellular) noise: a seed suffix, the 0–100 fill chance,
    /// the smoothing passes and whether the result is inverted.
    /// </summary>
    [Serializable]
    public struct RandomSetting
    {
        public string SeedDifference;
        public float Procent;
        public int Smooth;
        public bool Inverse;
    }
}
