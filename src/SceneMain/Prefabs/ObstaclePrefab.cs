/*
 * Empty Unity component with no fields or behaviour of its own.
 */
using Core;
using Core.Enums;
using UnityEngine;
using Utils;
using GameData;

namespace SceneMain.Prefabs
{
    public class ObstaclePrefab : MonoBehaviour
    {
    }
}
