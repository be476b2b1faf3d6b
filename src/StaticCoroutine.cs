using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for static code on a hidden object that survives scene loads.
/// </summary>
public static class StaticCoroutine
{
    private static Runner _runner;

    public static void Start(IEnumerator routine)
    {
        if (_runner == null)
        {
            var runnerObject = new GameObject();
            runnerObject.name = nameof(StaticCoroutine);
            Object.DontDestroyOnLoad(runnerObject);
            _runner = runnerObject.AddComponent<Runner>();
        }

        _runner.StartCoroutine(routine);
    }

    private class Runner : MonoBehaviour
    {
    }
}
