// Stand-in for the engine's Instantiate: a deep copy of an object, its children and components, with the copy's
// references to the original's own objects pointed at the copy's. Scripts get their serialized fields copied
// (private state starts afresh, as after loading); engine components get all their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> _serialized = new Dictionary<Type, List<FieldInfo>>();
        static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static T Clone<T>(T original, Transform parent, bool placeInWorld, (Vector3 Position, Quaternion Rotation)? place) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // A shallow copy of every field, so arrays and lists stay shared with the
                // original, unlike Unity, which copies a ScriptableObject through its serialized
                // data.
                var copy = (T)_memberwiseClone.Invoke(original, null);
                copy.NewId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(source, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from)
                    CopyFields(from, (Component)pair.Value, map);
            }
            root.name = source.name + "(Clone)";
            var t = root.transform;
            // placeInWorld is ignored: the parent is always set without keeping world placement,
            // whereas Unity, when asked to instantiate in world space, keeps the original's world
            // position and rotation.
            t.SetParent(parent, false);
            if (place.HasValue)
            {
                t.position = place.Value.Position;
                t.rotation = place.Value.Rotation;
            }
            else if (parent == null)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            Engine.FillTree(root);
            Engine.OnActiveChanged(root, false);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name)
            {
                layer = source.layer,
                tag = source.tag,
                _serialized = source._serialized
            };
            copy.SetActiveQuietly(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.Components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone._gameObject = copy;
                clone._serialized = component._serialized;
                copy.Components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.Children)
                CopyTree(child.gameObject, map).transform.AttachQuietly(copy.transform);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            var engine = Engine.IsEngineType(from.GetType());
            var fields = engine ? AllFields(from.GetType()) : SerializedFields(from.GetType());
            foreach (var field in fields)
                field.SetValue(to, CopyValue(field.GetValue(from), map));
            if (from is Behaviour b)
                ((Behaviour)to)._enabled = b._enabled;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false))
                        yield return f;
                }
            }
        }

        /// <summary>The fields a scene or prefab would keep: public or [SerializeField], of a type the engine saves.</summary>
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (_serialized.TryGetValue(type, out var list))
                return list;
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields))
                {
                    var kept = f.IsPublic ? !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) : f.IsDefined(typeof(SerializeField), true);
                    if (kept && !f.IsLiteral && Saved(f.FieldType))
                        list.Add(f);
                }
            }
            _serialized[type] = list;
            return list;
        }

        static bool Saved(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            if (type.IsArray)
                return type.GetArrayRank() == 1 && !type.GetElementType().IsArray && Saved(type.GetElementType());
            if (type.IsGenericType)
                return type.GetGenericTypeDefinition() == typeof(List<>) && Saved(type.GetGenericArguments()[0]);
            if (type.IsValueType && type.Namespace == "UnityEngine")
                return true;
            return !type.IsInterface && !typeof(Delegate).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
                   && !(type.Namespace ?? "").StartsWith("System");
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null stays null here, whereas Unity's serialized copy gets an empty array or a
                // fresh instance for a null field of a serializable class type.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var copy = (Array)array.Clone();
                    for (var i = 0; i < copy.Length; i++)
                        copy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return copy;
                case Events.UnityEventBase _:
                    // The copy's event starts with no listeners, whereas Unity copies the
                    // persistent listeners set in the inspector.
                    return Activator.CreateInstance(value.GetType());
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        newList.Add(CopyValue(item, map));
                    return newList;
                case IDictionary _:
                    return Activator.CreateInstance(value.GetType(), value);
            }
            var type = value.GetType();
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false) || (type.Namespace ?? "").StartsWith("System"))
                return value;
            var clone = _memberwiseClone.Invoke(value, null);
            foreach (var f in SerializedFields(type))
                f.SetValue(clone, CopyValue(f.GetValue(value), map));
            return clone;
        }
    }
}
