/*
 * Declares an empty MonoBehaviour; as a component it adds no behaviour of its own.
 */
using UnityEngine;
using SceneMain;

namespace Utils.UtilComponents
{
    public class SceneFadeComponent : MonoBehaviour
    {
    }
}
