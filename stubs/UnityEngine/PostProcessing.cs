// Stand-in for the post-processing package: the game only imports its namespaces; a volume keeps its weight.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : Behaviour
    {
        public float weight = 1f;
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>Only imported by the game; kept so the namespace exists.</summary>
    public class SortingGroup : Behaviour
    {
    }
}
