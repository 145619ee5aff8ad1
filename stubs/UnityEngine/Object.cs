// Plain stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        internal int id = nextId++;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = nextId++;
            copy.destroyed = false;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, position, rotation);

        // Takes effect at the end of the frame, or after t seconds of scaled time.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
                EngineHost.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
                EngineHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
                go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            // Only components are walked here, so FindObjectsOfType<GameObject>() or a
            // ScriptableObject type gives an empty array in this stub, while Unity returns the
            // loaded objects of that type.
            foreach (Component c in EngineHost.SceneComponents())
            {
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy)
                    result.Add(t);
            }
            return result.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        internal bool keepOnLoad;
        internal bool activeSelfFlag = true;
        Transform ownTransform;

        /// <summary>
        /// Any string is accepted here; Unity throws when a tag that is not defined in the tag
        /// manager is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        // Passing typeof(RectTransform) makes a UI object: its transform is a RectTransform.
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, false, true)
        {
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
            }
        }

        internal GameObject(string name, bool ui, bool prefab, bool addRoot)
        {
            this.name = name;
            isPrefab = prefab;
            ownTransform = ui ? new RectTransform() : new Transform();
            ownTransform.go = this;
            components.Add(ownTransform);
            if (addRoot && !prefab)
                EngineHost.AddRoot(this);
            EngineHost.StructureChanged();
        }

        public Transform transform => ownTransform;
        /// <summary>
        /// Any int is stored here; Unity rejects a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeSelfFlag;

        // False for prefab parts, which live outside the scene.
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = ownTransform; ; t = t.parent)
                {
                    if (!t.go.activeSelfFlag)
                        return false;
                    if (t.parent is null)
                        return !t.go.isPrefab;
                }
            }
        }

        // Like activeInHierarchy but true inside prefabs, for the child searches.
        internal bool ActiveInTree => activeSelfFlag && (ownTransform.parent is null || ownTransform.parent.go.ActiveInTree);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
                return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (!was && now)
                EngineHost.Activate(this);
            else if (was && !now)
                EngineHost.Deactivate(this);
        }

        /// <summary>
        /// A tag that is not defined simply compares false here; Unity logs an error for it.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(ownTransform is RectTransform))
                {
                    ownTransform = ownTransform.ConvertToRect();
                    components[0] = ownTransform;
                }
                return ownTransform;
            }
            // RequireComponent attributes are not read here, so the components a type requires are
            // not added alongside it, unlike Unity, which adds them.
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (activeInHierarchy)
                EngineHost.Wake(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.go = this;
            components.Add(component);
            EngineHost.Register(component);
            EngineHost.StructureChanged();
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                    return t;
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                    result.Add(t);
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        // The object itself first, then its children depth-first; inactive objects are skipped.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            if (includeInactive || ActiveInTree)
                CollectInChildren(this, result, includeInactive);
            return result.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, List<T> result, bool includeInactive)
        {
            foreach (Component c in go.components)
            {
                if (c is T t)
                    result.Add(t);
            }
            foreach (Transform child in go.ownTransform.children)
            {
                if (includeInactive || child.go.activeSelfFlag)
                    CollectInChildren(child.go, result, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects on the way up are searched too; Unity's GetComponentInParent<T>()
            // skips components on inactive objects by default.
            for (Transform t = ownTransform; t is not null; t = t.parent)
            {
                T found = t.go.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                // Only an exact match on the object's own name is tried here; Unity's
                // GameObject.Find also accepts a '/'-separated path of names.
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var result = new List<GameObject>();
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                // A tag that is not defined gives an empty array here; Unity throws for it.
                if (go.tag == tag && go.activeInHierarchy)
                    result.Add(go);
            }
            return result.ToArray();
        }
    }

    public class Component : Object
    {
        // Engine bookkeeping; never copied by Instantiate.
        internal GameObject go;
        internal bool awoken;
        internal bool live;
        internal bool started;

        // A destroyed component throws on use, as in Unity.
        public GameObject gameObject => destroyed ? throw new MissingReferenceException(GetType().Name + " was destroyed") : go;
        /// <summary>
        /// Unlike gameObject, this does not check for destruction; Unity throws
        /// MissingReferenceException for a destroyed component here as well.
        /// </summary>
        public Transform transform => go.transform;

        public override string name { get => go.name; set => go.name = value; }

        public string tag { get => go.tag; set => go.tag = value; }

        public bool CompareTag(string tag) => go.tag == tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        // Called each time the object becomes active in the scene (after Awake).
        internal virtual void OnActivated()
        {
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;

        // Gates Update and FixedUpdate; OnEnable and OnDisable follow changes while active.
        public bool enabled
        {
            get
            {
                return enabledFlag;
            }
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                if (awoken)
                    EngineHost.UpdateLive(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) => EngineHost.StopCoroutines(this, routine);

        public void StopAllCoroutines() => EngineHost.StopCoroutines(this, null, true);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            EngineHost.SendMessage(so, "Awake");
            EngineHost.SendMessage(so, "OnEnable");
            return so;
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
