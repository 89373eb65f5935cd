// Stand-in for the game engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, attributes; written for this project's callers.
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

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Cloner.Instantiate(original, parent, worldPositionStays, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { }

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

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(tr);
            Engine.allObjects.Add(this);
            foreach (var t in components) if (t != typeof(RectTransform)) AddComponent(t);
        }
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
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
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
            if (c is Transform)
            {
                // A RectTransform takes the place of the plain Transform.
                var t = (Transform)c;
                t.localPos = tr.localPos; t.localRot = tr.localRot; t.localScl = tr.localScl;
                t.parentField = tr.parentField; t.children.AddRange(tr.children);
                foreach (var ch in t.children) ch.parentField = t;
                if (t.parentField != null) t.parentField.children[t.parentField.children.IndexOf(tr)] = t;
                tr.destroyed = true; components[components.IndexOf(tr)] = t; t.gameObjectField = this; tr = t;
                return t;
            }
            Attach(c);
            if (activeInHierarchy && !isAsset) Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => Alive(c) && type.IsInstanceOfType(c)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => Alive(c) && c.GetType().Name == type); }
        public T[] GetComponents<T>() { return components.Where(c => Alive(c) && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => Alive(c) && type.IsInstanceOfType(c)).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return (Component)InChildren(type, false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return InChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return InChildren(type, includeInactive).Cast<Component>().ToArray(); }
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
            return Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Every shape gets a renderer with the default material and a box collider.
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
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
        public string tag { get { return gameObjectField.tag; } set { gameObjectField.tag = value; } }

        public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectField.GetComponent(type); }
        public Component GetComponent(string type) { return gameObjectField.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectField.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObjectField.GetComponentsInParent<T>(includeInactive); }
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
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine((IEnumerator)m.Invoke(this, value == null ? new object[0] : new[] { value }), methodName);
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
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.Root == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time, repeat = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time, repeat = repeatRate }); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.target == this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName); }
    }

    // Yield instructions and coroutines.
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> doneCheck = () => true;
        public bool isDone { get { return doneCheck(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        Func<bool> wait; // null = ready
        internal IEnumerator Root { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner; this.methodName = methodName; Root = routine;
            stack.Push(routine);
        }
        internal bool Ready { get { return !done && (wait == null || wait()); } }
        internal void Step()
        {
            wait = null;
            while (!done)
            {
                object y;
                try
                {
                    if (!stack.Peek().MoveNext()) { stack.Pop(); if (stack.Count == 0) done = true; continue; }
                    y = stack.Peek().Current;
                }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
                wait = WaitFor(y);
                return;
            }
        }
        static Func<bool> WaitFor(object y)
        {
            int frame = Time.frameCount;
            if (y is WaitForSeconds) { float until = Time.time + ((WaitForSeconds)y).seconds; return () => Time.time >= until && Time.frameCount > frame; }
            if (y is WaitForSecondsRealtime) { float until = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)y).seconds; return () => Time.realtimeSinceStartup >= until && Time.frameCount > frame; }
            if (y is Coroutine) { var c = (Coroutine)y; return () => c.done; }
            if (y is AsyncOperation) { var a = (AsyncOperation)y; return () => a.isDone; }
            return () => Time.frameCount > frame;
        }
    }

    // RequireComponent: AddComponent adds the required components first.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
