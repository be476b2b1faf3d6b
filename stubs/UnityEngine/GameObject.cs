// Stand-in for UnityEngine.GameObject: a named, layered object holding components, active or not.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> Components = new List<Component>();
        /// <summary>Outside the scene (a prefab or placeholder asset): no lifecycle, not listed, not hit.</summary>
        [NonSerialized] internal bool _isAsset;
        /// <summary>Made by a scene builder or a prefab: its unset serialized references get placeholders.</summary>
        [NonSerialized] internal bool _serialized;
        [NonSerialized] internal bool _dontDestroy;
        [NonSerialized] bool _active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _isAsset = Engine.MakingAssets;
            _serialized = Engine.Building || _isAsset;
            // Every new object starts with a RectTransform here, unlike Unity, where a GameObject
            // made with new gets a plain Transform.
            AddComponentInner(typeof(RectTransform));
            if (!_isAsset)
                Engine.SceneObjects.Add(this);
        }

        public int layer { get; set; }
        /// <summary>
        /// Any string can be set as the tag in this stub, unlike Unity, which throws when the tag
        /// is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)Components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_active == value)
                return;
            var was = activeInHierarchy;
            _active = value;
            Engine.OnActiveChanged(this, was);
        }

        internal void SetActiveQuietly(bool value) => _active = value;

        public bool CompareTag(string value) => tag == value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = AddComponentInner(type);
            Engine.OnComponentAdded(component);
            return component;
        }

        internal Component AddComponentInner(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!Components.Any(required.Type.IsInstanceOfType))
                    AddComponent(required.Type);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component._gameObject = this;
            component._serialized = _serialized;
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => Components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => Components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>This object's and its children's components, depth first; inactive objects only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.Components.OfType<T>());
            foreach (var child in go.transform.Children.ToArray())
                Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>
        /// Inactive objects on the way up are searched too, unlike Unity, where this call without
        /// includeInactive finds components only on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.Components.OfType<T>().FirstOrDefault();
                if (found != null)
                    return found;
            }
            return default;
        }

        /// <summary>Calls the named method (no parameter, or the value) on every script of an active object.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var received = false;
            if (activeInHierarchy)
            {
                foreach (var behaviour in Components.OfType<MonoBehaviour>().ToArray())
                {
                    var method = Engine.FindMethod(behaviour.GetType(), methodName, value);
                    if (method == null)
                        continue;
                    received = true;
                    Engine.Call(behaviour, method, method.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
    }
}
