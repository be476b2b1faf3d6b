// Stand-in for the post-processing package and the rendering namespace: the game only imports them, so each holds
// only an internal marker that makes the namespace exist for the game's assembly.
namespace UnityEngine.Rendering.PostProcessing
{
    static class Namespace
    {
    }
}
