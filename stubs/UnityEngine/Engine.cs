// Plain stand-in for the Unity engine: the frame loop, messages, scenes, cloning, time, input, resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// What the host does in the engine's place: run frames, load scenes from registered builders,
    /// feed input, make prefabs. Used only by the host and the tests.
    /// </summary>
    public static class EngineHost
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<GameObject> prefabs = new List<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), (MethodInfo method, bool takesCollider)> messages = new Dictionary<(Type, string), (MethodInfo, bool)>();
        static string activeScene = "";
        static string pendingScene;
        static bool deferActivation;
        static double fixedAccumulator;
        static int structureVersion;
        static int cacheVersion = -1;
        static List<GameObject> cachedObjects = new List<GameObject>();
        static List<Component> cachedComponents = new List<Component>();

        // Every frame lasts this long, so runs repeat.
        public static float FrameTime { get; } = 1f / 60f;

        // What EventSystem.IsPointerOverGameObject answers.
        public static bool PointerOverUI { get; set; }

        // Exceptions thrown by scripts: logged, and the frame goes on, as in Unity.
        public static List<Exception> Exceptions { get; } = new List<Exception>();

        public static string ActiveScene => activeScene;

        // The scene's root objects in creation order, DontDestroyOnLoad ones included.
        public static IEnumerable<GameObject> Roots => roots.ToArray();

        /// <summary>
        /// Destroys everything (OnDestroy runs), forgets sceneLoaded subscribers and resets time,
        /// input and the random seed. Registered builders stay.
        /// </summary>
        public static void Reset(string persistentDataPath)
        {
            deferActivation = false;
            pendingScene = null;
            foreach (GameObject root in roots.ToArray())
                DestroyNow(root);
            foreach (GameObject prefab in prefabs.ToArray())
                DestroyNow(prefab);
            roots.Clear();
            prefabs.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            activeScene = "";
            fixedAccumulator = 0;
            SceneManager.ClearSubscribers();
            Time.Reset();
            Input.Reset();
            Random.InitState(Random.DefaultSeed);
            PointerOverUI = false;
            Physics2D.Reset();
            EventSystem.current = null;
            Exceptions.Clear();
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            StructureChanged();
        }

        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        // SceneManager.LoadScene, then one frame, at whose end the scene is built.
        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
            Frame();
        }

        /// <summary>
        /// An object outside the scene: no messages, not found by searches or physics. Instantiate
        /// clones it into the scene. Children parented under it are prefab parts too.
        /// </summary>
        public static GameObject CreatePrefab(string name, bool ui = false)
        {
            var prefab = new GameObject(name, ui, true, false);
            prefabs.Add(prefab);
            return prefab;
        }

        // GetKeyDown is true for that key during the next frame.
        public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);

        // A change of the button gives GetMouseButtonDown/Up on the next frame.
        public static void SetMouse(Vector2 position, bool buttonDown)
        {
            Input.mousePosition = position;
            Input.mouseTarget = buttonDown;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
                Frame();
        }

        // Runs frames until the condition holds or maxSeconds pass; returns whether it held.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0f; t < maxSeconds; t += FrameTime)
            {
                if (condition())
                    return true;
                Frame();
            }
            return condition();
        }

        /// <summary>
        /// One frame: input, Start, fixed steps (FixedUpdate, physics, WaitForFixedUpdate), Start
        /// for what the steps made, Update, coroutines, destroys, a pending scene load.
        /// </summary>
        public static void Frame()
        {
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            RunStarts();

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                FixedStep();
            }

            RunStarts();
            // Only FixedUpdate and Update are broadcast in this stub; Unity also calls LateUpdate
            // on every enabled script after Update each frame, so a LateUpdate method never runs
            // here.
            Broadcast("Update");
            foreach (Component c in SceneComponents())
            {
                if (c is ParticleSystem ps && !ps.destroyed && ps.gameObject.activeInHierarchy)
                    ps.Advance(Time.deltaTime);
            }

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.ReadyInFrame(Time.frameCount))
                    co.Step();
            }
            coroutines.RemoveAll(co => co.done);

            ProcessDestroys();
            if (pendingScene != null)
            {
                LoadPendingScene();
                ProcessDestroys();
            }
            Input.EndFrame();
        }

        static void RunStarts()
        {
            foreach (Component c in SceneComponents())
            {
                if (c is MonoBehaviour mb && mb.live && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    SendMessage(mb, "Start");
                }
            }
        }

        // To every enabled, started script in hierarchy order.
        static void Broadcast(string message)
        {
            foreach (Component c in SceneComponents())
            {
                if (c is MonoBehaviour mb && mb.live && mb.started && !mb.destroyed)
                    SendMessage(mb, message);
            }
        }

        static void FixedStep()
        {
            Time.BeginFixedStep();
            Broadcast("FixedUpdate");
            Physics2D.Step(Time.fixedDeltaTime);
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.WaitsForFixedStep)
                    co.Step();
            }
            Time.EndFixedStep();
        }

        internal static void RequestScene(string name) => pendingScene = name;

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!builders.TryGetValue(name, out Action builder))
            {
                Debug.LogError("Scene '" + name + "' has no builder");
                return;
            }
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.keepOnLoad)
                    DestroyNow(root);
            }
            foreach (GameObject prefab in prefabs.ToArray())
            {
                if (!prefab.keepOnLoad)
                    DestroyNow(prefab);
            }
            activeScene = name;
            var before = new HashSet<GameObject>(roots);

            // Awake and OnEnable wait until the whole scene is built, then run in hierarchy order.
            deferActivation = true;
            try
            {
                builder();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                deferActivation = false;
            }
            foreach (GameObject root in roots.ToArray())
            {
                if (!before.Contains(root) && !root.destroyed && root.activeInHierarchy)
                    Activate(root);
            }
            SceneManager.RaiseLoaded(new Scene(name));
        }

        internal static void AddRoot(GameObject go) => roots.Add(go);

        internal static void RemoveRoot(GameObject go) => roots.Remove(go);

        internal static void StructureChanged() => structureVersion++;

        static void EnsureCache()
        {
            if (cacheVersion == structureVersion)
                return;
            // New lists each time, so loops over the old ones survive changes made by messages.
            var objects = new List<GameObject>();
            var components = new List<Component>();
            foreach (GameObject root in roots)
                Collect(root, objects, components);
            cachedObjects = objects;
            cachedComponents = components;
            cacheVersion = structureVersion;
        }

        static void Collect(GameObject go, List<GameObject> objects, List<Component> components)
        {
            objects.Add(go);
            components.AddRange(go.components);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, objects, components);
        }

        // Scene objects and components in hierarchy order, inactive ones included.
        internal static List<GameObject> SceneObjects()
        {
            EnsureCache();
            return cachedObjects;
        }

        internal static List<Component> SceneComponents()
        {
            EnsureCache();
            return cachedComponents;
        }

        static List<GameObject> Subtree(GameObject go)
        {
            var objects = new List<GameObject>();
            Collect(go, objects, new List<Component>());
            return objects;
        }

        internal static void Register(Component c)
        {
            if (c is Collider2D collider)
                Physics2D.colliders.Add(collider);
            else if (c is Rigidbody2D body)
                Physics2D.bodies.Add(body);
        }

        static void Unregister(Component c)
        {
            if (c is Collider2D collider)
                Physics2D.colliders.Remove(collider);
            else if (c is Rigidbody2D body)
                Physics2D.bodies.Remove(body);
        }

        // Awake on first activation, then OnEnable when enabled.
        internal static void Wake(Component c)
        {
            if (deferActivation || c.destroyed || !c.gameObject.activeInHierarchy)
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                SendMessage(c, "Awake");
                if (c.destroyed || !c.gameObject.activeInHierarchy)
                    return;
            }
            if (c is Behaviour b)
                UpdateLive(b);
            c.OnActivated();
        }

        internal static void Activate(GameObject go)
        {
            if (deferActivation)
                return;
            foreach (GameObject node in Subtree(go))
            {
                if (!node.destroyed && node.activeInHierarchy)
                {
                    foreach (Component c in node.components.ToArray())
                        Wake(c);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject node in Subtree(go))
            {
                foreach (Component c in node.components.ToArray())
                {
                    if (c is Behaviour b)
                        UpdateLive(b);
                    StopCoroutinesOf(c);
                }
            }
        }

        internal static void UpdateLive(Behaviour b)
        {
            bool live = b.awoken && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
            if (live == b.live)
                return;
            b.live = live;
            SendMessage(b, live ? "OnEnable" : "OnDisable");
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add((obj, delay > 0f ? Time.scaledTime + delay : double.NegativeInfinity));
        }

        static void ProcessDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                var due = destroyQueue.FindAll(d => d.due <= Time.scaledTime);
                if (due.Count == 0)
                    return;
                destroyQueue.RemoveAll(d => d.due <= Time.scaledTime);
                foreach ((Object obj, double _) in due)
                    DestroyNow(obj);
            }
        }

        // OnDisable for what was enabled, OnDestroy for what had Awake, then the object is gone.
        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform is silently ignored in this stub; Unity refuses it too, but
            // logs an error.
            if (obj.destroyed || obj is Transform)
                return;
            var go = obj as GameObject;
            List<GameObject> nodes = go is null ? new List<GameObject>() : Subtree(go);
            var parts = new List<Component>();
            foreach (GameObject node in nodes)
                parts.AddRange(node.components);
            if (obj is Component component)
                parts.Add(component);
            foreach (Component c in parts)
            {
                if (c is Behaviour b && b.live)
                {
                    b.live = false;
                    SendMessage(b, "OnDisable");
                }
                StopCoroutinesOf(c);
            }
            foreach (Component c in parts)
            {
                if (c.awoken && !c.destroyed)
                {
                    c.awoken = false;
                    SendMessage(c, "OnDestroy");
                }
            }
            foreach (Component c in parts)
            {
                c.destroyed = true;
                Unregister(c);
            }
            foreach (GameObject node in nodes)
                node.destroyed = true;
            obj.destroyed = true;
            // go is destroyed by now, so it compares equal to null: test the reference.
            if (!ReferenceEquals(go, null))
            {
                go.transform.parent?.children.Remove(go.transform);
                roots.Remove(go);
                prefabs.Remove(go);
            }
            else if (obj is Component c)
                c.go.components.Remove(c);
            StructureChanged();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, bool all = false)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner) && (all || co.routine == routine && routine != null))
                    co.done = true;
            }
        }

        static void StopCoroutinesOf(Component c)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, c))
                    co.done = true;
            }
        }

        /// <summary>
        /// Messages are found by name on the class or a base class, whatever their visibility; the
        /// most derived one wins.
        /// </summary>
        static (MethodInfo method, bool takesCollider) FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var cached))
                return cached;
            MethodInfo found = null;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo withoutArgument = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                        continue;
                    // A one-parameter method is taken only for OnTriggerEnter2D, and only if it
                    // accepts a Collider2D. For every other name only a parameterless method is
                    // found, whereas Unity also passes arguments to messages such as
                    // OnCollisionEnter2D.
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                        withoutArgument = m;
                    else if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Collider2D)) && name == "OnTriggerEnter2D")
                        found = m;
                }
                found = found ?? withoutArgument;
            }
            return messages[(type, name)] = (found, found != null && found.GetParameters().Length == 1);
        }

        internal static void SendMessage(Object target, string name, object argument = null)
        {
            if (!(target is MonoBehaviour) && !(target is ScriptableObject))
                return;
            (MethodInfo m, bool takesCollider) = FindMessage(target.GetType(), name);
            if (m == null)
                return;
            object result;
            try
            {
                result = m.Invoke(target, takesCollider ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return;
            }
            // Any message that returns an IEnumerator is started as a coroutine in this stub;
            // Unity does this for Start but not for Awake or Update.
            if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
                StartCoroutine(mb, routine);
        }

        internal static void SendTrigger(GameObject target, Collider2D other)
        {
            foreach (Component c in target.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && target.activeInHierarchy)
                    SendMessage(mb, "OnTriggerEnter2D", other);
            }
        }
    }

    /// <summary>
    /// Instantiate: clones the object tree, copies the components' fields and points references
    /// inside the tree at the clones.
    /// </summary>
    static class Cloner
    {
        static readonly Dictionary<Type, List<FieldInfo>> fieldsByType = new Dictionary<Type, List<FieldInfo>>();

        public static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component component ? component.gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(source, null, map, pairs);
            foreach ((Component from, Component to) in pairs)
            {
                foreach (FieldInfo f in CopiedFields(from.GetType()))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            }
            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.transform.parentTransform = parent;
                parent.children.Add(root.transform);
            }
            else
                EngineHost.AddRoot(root);
            if (setPose)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            else if (parent == null)
            {
                root.transform.position = source.transform.position;
                root.transform.rotation = source.transform.rotation;
            }
            EngineHost.StructureChanged();
            if (root.activeInHierarchy)
                EngineHost.Activate(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name, source.transform is RectTransform, false, false);
            go.layer = source.layer;
            go.tag = source.tag;
            go.activeSelfFlag = source.activeSelf;
            go.transform.CopyPose(source.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        /// <summary>
        /// Every instance field down to Component, private and inherited ones too, except
        /// delegates, [NonSerialized] fields and private unserialized fields holding plain class
        /// instances (dictionaries, sets, helpers): those keep what the clone's constructor made,
        /// so clones never share such state.
        /// </summary>
        static List<FieldInfo> CopiedFields(Type type)
        {
            if (fieldsByType.TryGetValue(type, out List<FieldInfo> cached))
                return cached;
            var result = new List<FieldInfo>();
            for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    // Private fields of value types, strings, arrays, lists and Object references
                    // are copied here even without SerializeField. Unity's Instantiate copies only
                    // serialized fields, so in Unity such private values start from the
                    // constructor.
                    bool privateState = !f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && ft.IsClass && ft != typeof(string)
                        && ft != typeof(object) && !ft.IsArray && !IsList(ft) && !typeof(Object).IsAssignableFrom(ft);
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(ft) || privateState)
                        continue;
                    result.Add(f);
                }
            }
            fieldsByType[type] = result;
            return result;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(Remap(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when IsList(value.GetType()):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        listCopy.Add(Remap(item, map));
                    return listCopy;
                case UnityEventBase unityEvent:
                    return unityEvent.Copy();
            }
            Type type = value.GetType();
            if (type.IsValueType && !type.IsPrimitive && !type.IsEnum)
            {
                // GetValue boxed a fresh copy, so its fields can be remapped in place.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != typeof(string))
                        f.SetValue(value, Remap(f.GetValue(value), map));
                }
            }
            return value;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Scaled time stays internal in this stub, which has no Time.time; Unity exposes this
        /// value as Time.time.
        /// </summary>
        internal static double scaledTime;
        static double unscaledTimeD;
        static float frameDelta;
        static float frameUnscaledDelta;
        static bool inFixedStep;
        static float scale = 1f;

        // Scaled frame time; the fixed step length inside FixedUpdate.
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime => frameUnscaledDelta;
        public static float unscaledTime => (float)unscaledTimeD;
        /// <summary>
        /// Unlike Unity's wall clock, this is only the sum of the fixed frame times, so it stands
        /// still within a frame.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledTimeD;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }

        internal static void Reset()
        {
            scaledTime = unscaledTimeD = 0;
            frameDelta = frameUnscaledDelta = 0f;
            inFixedStep = false;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }

        /// <summary>
        /// Each frame advances time by exactly frameTime; in Unity, deltaTime is measured from real
        /// time and capped by maximumDeltaTime.
        /// </summary>
        internal static void BeginFrame(float frameTime)
        {
            frameCount++;
            frameUnscaledDelta = frameTime;
            frameDelta = frameTime * scale;
            unscaledTimeD += frameTime;
            scaledTime += frameDelta;
        }

        internal static void BeginFixedStep()
        {
            inFixedStep = true;
        }

        internal static void EndFixedStep() => inFixedStep = false;
    }

    /// <summary>
    /// This stub defines only these keys; Unity's KeyCode has many more.
    /// </summary>
    public enum KeyCode
    {
        Return = 13, Escape = 27, Space = 32,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F11 = 292, F12
    }

    // Fed by the host through EngineHost.PressKey and SetMouse.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseTarget;
        static bool mouseHeld;
        static bool mouseDown;
        static bool mouseUp;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only GetKeyDown exists here, with no held state: a key pressed through the host is down
        /// for one frame, and there is no GetKey or GetKeyUp as in Unity.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Only button 0 is tracked, so any other button gives false; Unity also reports the right
        /// and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        internal static void BeginFrame()
        {
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            mouseDown = mouseTarget && !mouseHeld;
            mouseUp = !mouseTarget && mouseHeld;
            mouseHeld = mouseTarget;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = false;
            mouseUp = false;
        }

        internal static void Reset()
        {
            pendingKeys.Clear();
            keysDown.Clear();
            mouseTarget = mouseHeld = mouseDown = mouseUp = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Resources
    {
        static readonly string[] extensions = { ".json", ".txt", ".csv", ".bytes" };

        // Text assets from Resources/<path>.json (or .txt, .csv, .bytes) in the output folder.
        public static T Load<T>(string path) where T : Object
        {
            // Any type that TextAsset cannot be assigned to gives null in this stub, unlike Unity,
            // which loads any asset type stored under Resources.
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)))
                return null;
            foreach (string extension in extensions)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (File.Exists(file))
                {
                    // Each call reads the file again and makes a new TextAsset, whereas Unity
                    // hands back the same loaded asset for the same path.
                    return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }
    }

    public static class Application
    {
        /// <summary>
        /// This defaults to a save folder beside the program and the host can change it; Unity
        /// gives a fixed per-user folder chosen by the platform.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "save");
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unity also has Additive; this stub has only Single, so every load replaces the scene.
    /// </summary>
    public enum LoadSceneMode
    {
        Single
    }

    /// <summary>
    /// Only the name is kept; Unity's Scene also reports such things as its build index, path and
    /// whether it is loaded.
    /// </summary>
    public struct Scene
    {
        internal Scene(string name) => this.name = name;

        public string name { get; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // At the end of the frame the old scene goes (but DontDestroyOnLoad objects) and the
        // host's builder makes the new one.
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);

        internal static void ClearSubscribers() => sceneLoaded = null;

        internal static void RaiseLoaded(Scene scene)
        {
            if (sceneLoaded == null)
                return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try
                {
                    handler(scene, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
