// Stand-in for the game engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour and its coroutines, attributes; written for this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public class Object
    {
        static int nextId = 1;
        int id = nextId++;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.id = nextId++; return o; }
        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            if (!la || !lb) return la == lb;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o)
        {
            if (o == null) return !Alive(this);
            return ReferenceEquals(this, o);
        }
        public override int GetHashCode() { return id; }

        // Only GameObjects are copied (every caller copies one).
        public static Object Instantiate(Object original) { return Cloner.Instantiate(original as GameObject); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        // Destroy takes effect at the end of the frame.
        public static void Destroy(Object obj) { if (Alive(obj)) Engine.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) list.Add(go);
                foreach (var c in go.components) if (type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        Transform tr;

        public GameObject(string name) : this(name, new Transform()) { }
        internal GameObject(string name, Transform t)
        {
            this.name = name;
            tr = t;
            Attach(t);
            Engine.allObjects.Add(this);
        }
        internal void MarkAsset(bool value)
        {
            isAsset = value;
            foreach (var ch in tr.children) ch.gameObject.MarkAsset(value);
        }
        internal void Attach(Component c) { c.gameObjectField = this; components.Add(c); }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                for (var t = tr; t != null; t = t.parentField)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            Engine.ChangeActivation(this, () => activeSelfValue = value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy && !isAsset) Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => Alive(c) && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.Where(c => Alive(c) && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => Alive(c) && type.IsInstanceOfType(c)).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return InChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = tr; t != null; t = t.parentField)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }
        IEnumerable<object> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in GetComponents(type)) yield return c;
            foreach (var ch in tr.children.ToArray())
                foreach (var c in ch.gameObject.InChildren(type, includeInactive)) yield return c;
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.SceneObjects())
                if (go.activeInHierarchy && Transform.PathMatches(go.transform, name)) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            return Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Every shape gets a renderer with the default material and a box collider.
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            // Unity gives each primitive a MeshFilter and a collider fitting its shape, such as a
            // SphereCollider for a sphere; this stub gives every shape a BoxCollider and no
            // MeshFilter.
            go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectField;
        public GameObject gameObject { get { return gameObjectField; } }
        public Transform transform { get { return gameObjectField == null ? null : gameObjectField.transform; } }
        public override string name { get { return gameObjectField.name; } set { gameObjectField.name = value; } }

        public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectField.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true, awoken, started;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                var go = gameObject;
                if (go == null || go.isAsset || !go.activeInHierarchy || !awoken) return;
                Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine((IEnumerator)m.Invoke(this, new object[0]), methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
    }

    // Yield instructions and coroutines.
    public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class AsyncOperation { }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        readonly IEnumerator routine;
        internal bool done;
        Func<bool> wait; // null = ready

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner; this.routine = routine; this.methodName = methodName;
        }
        internal bool Ready { get { return !done && (wait == null || wait()); } }
        internal void Step()
        {
            wait = null;
            try { if (routine.MoveNext()) { wait = WaitFor(routine.Current); return; } }
            catch (Exception e) { Debug.LogException(e); }
            done = true;
        }
        static Func<bool> WaitFor(object y)
        {
            int frame = Time.frameCount;
            if (y is WaitForSeconds) { float until = Time.time + ((WaitForSeconds)y).seconds; return () => Time.time >= until && Time.frameCount > frame; }
            // Any yielded value other than WaitForSeconds, including a Coroutine or an
            // AsyncOperation, waits just one frame here, whereas Unity waits for a yielded
            // coroutine to finish and for an async operation to complete.
            return () => Time.frameCount > frame;
        }
    }

    // RequireComponent: AddComponent adds the required components first.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Holds one required type, and AddComponent reads only this one; Unity's attribute can
        /// name up to three.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
