// Stand-in for UnityEngine.Resources: the prefab the player registered under the path, else a blank placeholder.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The registered prefab at the path, or null (the type is not known to make a placeholder).</summary>
        public static Object Load(string path) => Engine.LoadAsset(path, null);

        /// <summary>The registered prefab (or its component of the type), else a blank one of the type named after the path.</summary>
        public static Object Load(string path, Type systemTypeInstance) => Engine.LoadAsset(path, systemTypeInstance);

        public static T Load<T>(string path) where T : Object => Engine.LoadAsset(path, typeof(T)) as T;
    }
}
