// Stand-in for UnityEngine.AnimationCurve: no keys are set here, so a curve evaluates to 0 as a blank one does.
namespace UnityEngine
{
    [System.Serializable]
    public class AnimationCurve
    {
        public float Evaluate(float time) => 0;
    }
}
