// Stand-in for the Unity player loop: the driver that the player (and the tests) run the game with.
//
// Driver API (static class UnityEngine.Engine):
//   RegisterScene(int index, string name, Action build)   a scene builder: it creates the scene's objects and sets
//                                                         their references; they wake (Awake/OnEnable) after it returns.
//   RegisterPrefab(string path, Func<GameObject> build)   what Resources.Load(path) answers (built once, outside the scene).
//   LoadScene(int index) / LoadScene(string name)         load a scene now (the first one); the game's
//                                                         SceneManager.LoadScene waits for the end of the frame.
//   RunFrame()                                            one frame of FrameSeconds (0.02 s) game time.
//   RunSeconds(float seconds)                             frames until that much game time has passed.
//   SetKey(KeyCode, bool held), SetPointer(Vector3 screenPosition)
//                                                         input as seen by the next frames (Down/Up are worked out).
//   ClickGui(string text)                                 the OnGUI button whose text contains this is pressed once.
//   GuiLabels                                             the OnGUI labels drawn in the last frame.
//   QuitRequested                                         true once Application.Quit was called.
//   ActiveObjects                                         the scene's active objects, in creation order.
//   Exceptions                                            exceptions thrown by the game's scripts (logged, as Unity does).
//   Reset()                                               forget every object, scene, prefab, input and clock (tests).
//
// Placeholders: an unset serialized field (public or [SerializeField], not [HideInInspector]) of a script made by a
// scene builder, a prefab or a clone of them is filled before it wakes: a GameObject or an engine component gets a
// child object named after the field (Pathfinding, cakeslice, Collider, AudioSource and Animator components go on the
// owner itself); a game script gets a blank prefab (one per type, outside the scene); a Sprite, clip or material an
// empty one; an array or list one such element; a string ""; an AnimationCurve or [Serializable] class a new one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameSeconds = 0.02f;

        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        static readonly Dictionary<int, (string Name, Action Build)> _scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<string, Func<GameObject>> _prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        static readonly Dictionary<Type, Component> _blankPrefabs = new Dictionary<Type, Component>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<(float Due, MonoBehaviour Owner, Action Action)> _timers = new List<(float, MonoBehaviour, Action)>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> _methods = new Dictionary<(Type, string, Type), MethodInfo>();
        static object _pendingScene;
        static int _building;
        static int _makingAssets;

        public static bool QuitRequested { get; internal set; }
        public static List<Exception> Exceptions { get; } = new List<Exception>();
        public static int ActiveSceneIndex { get; private set; } = -1;
        public static IEnumerable<GameObject> ActiveObjects => SceneObjects.Where(o => o.activeInHierarchy).ToList();

        internal static bool Building => _building > 0;
        internal static bool MakingAssets => _makingAssets > 0;

        public static void RegisterScene(int index, string name, Action build) => _scenes[index] = (name, build);

        public static void RegisterPrefab(string path, Func<GameObject> build) => _prefabs[path] = build;

        public static void SetKey(KeyCode key, bool held) => Input.Set(key, held);
        public static void SetPointer(Vector3 screenPosition) => Input.mousePosition = screenPosition;
        public static void ClickGui(string text) => GUILayout.Clicked = text;
        public static IEnumerable<string> GuiLabels => GUILayout.Drawn;

        public static void LoadScene(int index)
        {
            if (!_scenes.ContainsKey(index))
                throw new ArgumentException($"Scene {index} is not registered");
            foreach (var go in SceneObjects.Where(o => o.transform.parent == null && !o._dontDestroy).ToList())
                DestroyTree(go, true);
            FlushDestroyed();
            ActiveSceneIndex = index;
            _building++;
            try
            {
                _scenes[index].Build();
            }
            finally
            {
                _building--;
            }
            var roots = SceneObjects.Where(o => o.transform.parent == null).ToList();
            foreach (var root in roots)
                FillTree(root);
            foreach (var root in roots)
                WakeTree(root);
        }

        public static void LoadScene(string name) => LoadScene(SceneIndex(name));

        internal static int SceneIndex(string name)
        {
            foreach (var scene in _scenes)
            {
                if (scene.Value.Name == name)
                    return scene.Key;
            }
            throw new ArgumentException($"Scene {name} is not registered");
        }

        internal static void RequestScene(object scene) => _pendingScene = scene;

        public static void RunSeconds(float seconds)
        {
            var end = Time.time + seconds - FrameSeconds / 2;
            while (Time.time < end && !QuitRequested)
                RunFrame();
        }

        public static void RunFrame()
        {
            Input.BeginFrame();
            Time.Advance(FrameSeconds);
            RunStarts();
            if (Time.timeScale > 0)
            {
                Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
                Broadcast("FixedUpdate");
                Physics.StepTriggers();
                ResumeCoroutines(true);
                // Update always sees a deltaTime of exactly FrameSeconds times timeScale, so 0.02
                // at scale 1 and 0.01 at scale 0.5. In Unity, Time.deltaTime is the measured
                // length of the frame.
                Time.deltaTime = FrameSeconds * Time.timeScale;
            }
            RunStarts();
            Broadcast("Update");
            ResumeCoroutines(false);
            RunTimers();
            Broadcast("LateUpdate");
            GUILayout.Drawn.Clear();
            Broadcast("OnGUI");
            EndOfFrame();
        }

        public static void Reset()
        {
            SceneObjects.Clear();
            _scenes.Clear();
            _prefabs.Clear();
            _assets.Clear();
            _blankPrefabs.Clear();
            _coroutines.Clear();
            _timers.Clear();
            _destroyQueue.Clear();
            _pendingScene = null;
            _building = 0;
            _makingAssets = 0;
            QuitRequested = false;
            Exceptions.Clear();
            ActiveSceneIndex = -1;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Random.Seed(0);
            GUILayout.Clicked = null;
        }

        // ---- lifecycle ----

        internal static void OnComponentAdded(Component component)
        {
            if (component is MonoBehaviour mb && !Building && !component.gameObject._isAsset && component.gameObject.activeInHierarchy)
                Wake(mb);
        }

        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            if (go._isAsset || Building || go._destroyed)
                return;
            var now = go.activeInHierarchy;
            if (now && !wasActive)
                WakeTree(go);
            else if (!now && wasActive)
                SleepTree(go);
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            var go = behaviour.gameObject;
            if (!(behaviour is MonoBehaviour mb) || go == null || go._isAsset || Building || !go.activeInHierarchy)
                return;
            if (mb.enabled)
                Wake(mb);
            else if (mb._onEnabled)
            {
                mb._onEnabled = false;
                Send(mb, "OnDisable");
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                Fill(mb);
                mb._awoken = true;
                Send(mb, "Awake");
            }
            if (mb._enabled && !mb._onEnabled && !mb._destroyed && mb.gameObject.activeInHierarchy)
            {
                mb._onEnabled = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy || go._destroyed)
                return;
            foreach (var mb in go.Components.OfType<MonoBehaviour>().ToList())
                Wake(mb);
            foreach (var child in go.transform.Children.ToList())
                WakeTree(child.gameObject);
        }

        static void SleepTree(GameObject go)
        {
            foreach (var mb in go.Components.OfType<MonoBehaviour>().ToList())
            {
                StopCoroutines(c => c.Owner == mb);
                if (mb._onEnabled)
                {
                    mb._onEnabled = false;
                    Send(mb, "OnDisable");
                }
            }
            foreach (var child in go.transform.Children.ToList())
            {
                if (child.gameObject.activeSelf)
                    SleepTree(child.gameObject);
            }
        }

        static void RunStarts()
        {
            foreach (var mb in LiveBehaviours().Where(b => !b._started).ToList())
            {
                if (mb._destroyed || !mb.isActiveAndEnabled)
                    continue;
                mb._started = true;
                var method = FindMethod(mb.GetType(), "Start", null);
                if (method != null && Call(mb, method, null) is IEnumerator routine)
                    StartCoroutine(mb, routine, null);
            }
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            foreach (var go in SceneObjects.ToList())
            {
                if (go._destroyed || !go.activeInHierarchy)
                    continue;
                foreach (var component in go.Components.ToList())
                {
                    if (component is MonoBehaviour mb && mb._enabled && mb._awoken && !mb._destroyed)
                        yield return mb;
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var mb in LiveBehaviours().ToList())
            {
                if (mb._started && mb.isActiveAndEnabled && !mb._destroyed)
                    Send(mb, message);
            }
        }

        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            var method = FindMethod(mb.GetType(), message, arg);
            if (method != null)
                Call(mb, method, method.GetParameters().Length == 0 ? null : new[] { arg });
        }

        /// <summary>The script's own (or inherited, private included) method of that name taking nothing or the argument.</summary>
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            var key = (type, name, arg?.GetType());
            if (_methods.TryGetValue(key, out var found))
                return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(flags).Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToList();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && arg != null &&
                            m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                        ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            _methods[key] = found;
            return found;
        }

        /// <summary>Calls a script method; an exception is logged and kept, and the frame goes on, as in Unity.</summary>
        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        // ---- destroy and scene change ----

        internal static void QueueDestroy(Object obj) => _destroyQueue.Add(obj);

        static void EndOfFrame()
        {
            FlushDestroyed();
            if (_pendingScene != null)
            {
                var scene = _pendingScene;
                _pendingScene = null;
                // A scene that isn't registered throws out of RunFrame here. In Unity,
                // SceneManager.LoadScene only logs an error for such a scene and stays in the
                // current one.
                LoadScene(scene is string name ? SceneIndex(name) : (int)scene);
            }
        }

        static void FlushDestroyed()
        {
            while (_destroyQueue.Count > 0)
            {
                var queue = _destroyQueue.ToList();
                _destroyQueue.Clear();
                foreach (var obj in queue)
                {
                    if (obj._destroyed)
                        continue;
                    if (obj is GameObject go)
                        DestroyTree(go, true);
                    else if (obj is Component component)
                        DestroyComponent(component);
                    else
                        obj._destroyed = true;
                }
            }
        }

        static void DestroyTree(GameObject go, bool detach)
        {
            if (go._destroyed)
                return;
            foreach (var child in go.transform.Children.ToList())
                DestroyTree(child.gameObject, false);
            foreach (var component in go.Components.ToList())
                DestroyComponent(component);
            if (detach)
                go.transform.Detach();
            go._destroyed = true;
            SceneObjects.Remove(go);
        }

        static void DestroyComponent(Component component)
        {
            if (component._destroyed)
                return;
            if (component is MonoBehaviour mb)
            {
                StopCoroutines(c => c.Owner == mb);
                if (mb._onEnabled)
                {
                    mb._onEnabled = false;
                    Send(mb, "OnDisable");
                }
                if (mb._awoken)
                    Send(mb, "OnDestroy");
            }
            component._destroyed = true;
            if (!(component is Transform))
                component.gameObject.Components.Remove(component);
        }

        // ---- coroutines and timers ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy || owner.gameObject._isAsset)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var co in _coroutines.Where(which).ToList())
            {
                co.Done = true;
                _coroutines.Remove(co);
            }
        }

        static void ResumeCoroutines(bool fixedStep)
        {
            foreach (var co in _coroutines.ToList())
            {
                if (!co.Done && co.Ready(fixedStep))
                    Advance(co);
            }
            _coroutines.RemoveAll(c => c.Done);
        }

        static void Advance(Coroutine co)
        {
            while (!co.Done)
            {
                if (co.Stack.Count == 0)
                {
                    co.Done = true;
                    return;
                }
                var top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.Done = true;
                    return;
                }
                if (co.Done)
                    return;
                if (!moved)
                {
                    co.Stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                co.WaitOn(top.Current);
                return;
            }
        }

        /// <summary>Runs the action after the given seconds of game time, unless its owner is destroyed first.</summary>
        internal static void After(float seconds, MonoBehaviour owner, Action action) => _timers.Add((Time.time + seconds, owner, action));

        static void RunTimers()
        {
            foreach (var timer in _timers.Where(t => t.Due <= Time.time).ToList())
            {
                _timers.Remove(timer);
                if (timer.Owner == null)
                    continue;
                try
                {
                    timer.Action();
                }
                catch (Exception e)
                {
                    Report(e);
                }
            }
        }

        // ---- assets and placeholders ----

        internal static Object LoadAsset(string path, Type type)
        {
            // A registered prefab answers only for a type it carries (a path may also name an asset of another type).
            if (_prefabs.TryGetValue(path, out var build) && (type == null || !typeof(Component).IsAssignableFrom(type) || LoadAsset(path, null) is GameObject carrier && carrier.GetComponent(type) != null))
            {
                if (!_assets.TryGetValue(path, out var asset))
                {
                    _makingAssets++;
                    try
                    {
                        asset = build();
                    }
                    finally
                    {
                        _makingAssets--;
                    }
                    _assets[path] = asset;
                    FillTree((GameObject)asset);
                }
                var prefab = (GameObject)asset;
                return type == null || type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
            }
            // A typed load of a path with no registered prefab gives a blank object made on the
            // spot and cached per path and type, where Unity's Resources.Load gives null for a
            // missing asset. For example, "Items/Coin" loaded as a non-abstract component type
            // gives a new object named "Coin" that carries that component. An untyped load or a
            // load as Object still gives null here, as in Unity.
            if (type == null || type == typeof(Object))
                return null;
            var key = path + "|" + type.FullName;
            if (!_assets.TryGetValue(key, out var blank))
            {
                var n = path.Substring(path.LastIndexOf('/') + 1);
                blank = typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) ? BlankPrefab(type, n) : BlankAsset(type, n);
                _assets[key] = blank;
            }
            return blank;
        }

        static Object BlankPrefab(Type type, string n)
        {
            if (type.IsAbstract)
                return null;
            _makingAssets++;
            GameObject go;
            try
            {
                go = new GameObject(n);
            }
            finally
            {
                _makingAssets--;
            }
            Object result = type == typeof(GameObject) ? go : go.AddComponent(type);
            FillTree(go);
            return result;
        }

        static Object BlankAsset(Type type, string n)
        {
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
                return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = n;
            return asset;
        }

        internal static bool IsEngineType(Type type)
        {
            var ns = type.Namespace ?? "";
            return ns.StartsWith("UnityEngine") || ns.StartsWith("Pathfinding") || ns.StartsWith("cakeslice");
        }

        internal static void FillTree(GameObject go)
        {
            foreach (var mb in go.Components.OfType<MonoBehaviour>().ToList())
                Fill(mb);
            foreach (var child in go.transform.Children.ToList())
                FillTree(child.gameObject);
        }

        static void Fill(MonoBehaviour mb)
        {
            if (mb._filled || !mb._serialized || IsEngineType(mb.GetType()))
                return;
            mb._filled = true;
            // In Unity, an unassigned object reference stays null and an array or list field
            // deserializes empty. Here, an unset object field of such a script gets a placeholder,
            // and an array or list of objects gets one placeholder element. An array or list of
            // anything else is left empty, and a string becomes "", as in Unity.
            foreach (var field in Cloner.SerializedFields(mb.GetType()))
            {
                if (field.IsDefined(typeof(HideInInspector), true) || field.GetValue(mb) != null)
                    continue;
                var type = field.FieldType;
                object value = null;
                if (type == typeof(string))
                    value = "";
                else if (typeof(Object).IsAssignableFrom(type))
                    value = Placeholder(type, mb, field.Name);
                else if (type.IsArray)
                {
                    var element = type.GetElementType();
                    var item = typeof(Object).IsAssignableFrom(element) ? Placeholder(element, mb, field.Name) : null;
                    var array = Array.CreateInstance(element, item == null ? 0 : 1);
                    if (item != null)
                        array.SetValue(item, 0);
                    value = array;
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(type);
                    var element = type.GetGenericArguments()[0];
                    var item = typeof(Object).IsAssignableFrom(element) ? Placeholder(element, mb, field.Name) : null;
                    if (item != null)
                        list.Add(item);
                    value = list;
                }
                else if (type.IsClass && type.GetConstructor(Type.EmptyTypes) != null)
                    value = Activator.CreateInstance(type);
                if (value != null)
                    field.SetValue(mb, value);
            }
        }

        static readonly Type[] _onOwner = { typeof(Collider), typeof(Collider2D), typeof(AudioSource), typeof(Animator) };

        static Object Placeholder(Type type, MonoBehaviour owner, string n)
        {
            var go = owner.gameObject;
            if (type == typeof(GameObject))
                return Child(go, n);
            if (!typeof(Component).IsAssignableFrom(type))
                return BlankAsset(type, n);
            if (type == typeof(Collider))
                type = typeof(BoxCollider);
            if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
                return null;
            if (!IsEngineType(type))
            {
                if (!_blankPrefabs.TryGetValue(type, out var blank))
                {
                    _makingAssets++;
                    try
                    {
                        blank = new GameObject(type.Name).AddComponent(type);
                    }
                    finally
                    {
                        _makingAssets--;
                    }
                    _blankPrefabs[type] = blank;
                    FillTree(blank.gameObject);
                }
                return blank;
            }
            if (typeof(Transform).IsAssignableFrom(type))
                return Child(go, n).transform;
            var existing = go.GetComponent(type);
            if (existing != null)
                return existing;
            var onOwner = _onOwner.Any(t => t.IsAssignableFrom(type)) || !(type.Namespace ?? "").StartsWith("UnityEngine");
            return (onOwner ? go : Child(go, n)).AddComponent(type);
        }

        static GameObject Child(GameObject parent, string n)
        {
            if (parent._isAsset)
                _makingAssets++;
            try
            {
                var child = new GameObject(n);
                child._serialized = true;
                child.transform.SetParent(parent.transform, false);
                return child;
            }
            finally
            {
                if (parent._isAsset)
                    _makingAssets--;
            }
        }
    }
}
