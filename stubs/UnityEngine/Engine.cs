// Stand-in for the game engine (UnityEngine): the frame loop, messages, activation, destruction and the host's driver calls; written for this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 30f; // real seconds a frame takes; the host's fps command sets it
        internal static readonly List<GameObject> allObjects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float fixedAccumulator;

        // ---- Driver API for the host and the tests ----

        /// <summary>True once the app has quit (Application.Quit, or the host's quit): no frame runs after it.</summary>
        public static bool HasQuit { get; private set; }
        internal static bool quitRequested;

        /// <summary>
        /// Runs one frame: 1/30 s of real time, scaled by Time.timeScale for game time. The input
        /// (a click, typing) is handled in it as the engine does: after the Start of every newly
        /// active script, before FixedUpdate and Update.
        /// </summary>
        public static void Frame(Action input = null)
        {
            if (HasQuit) return;
            Time.frames++;
            // Every frame lasts exactly FrameTime of real time, so deltaTime is the same every
            // frame, whereas Unity measures the real time the previous frame took.
            Time.realDelta = FrameTime;
            Time.scaledDelta = FrameTime * Time.timeScale;
            Time.realTime += FrameTime;
            Time.scaledTime += Time.scaledDelta;

            for (int pass = 0; pass < 10; pass++)
            {
                var pending = Behaviours().Where(b => b.awoken && !b.started && b.isActiveAndEnabled).ToList();
                if (pending.Count == 0) break;
                foreach (var b in pending)
                {
                    if (!Object.Alive(b) || b.started || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    Call(b, "Start");
                }
            }

            if (input != null)
            {
                try { input(); }
                catch (Exception e) { Debug.LogException(e); }
            }

            // FixedUpdate as many times as fixed steps fit in the game time (at most 50 a frame).
            fixedAccumulator += Time.scaledDelta;
            for (int steps = 0; Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime; steps++)
            {
                // After 50 fixed steps in one frame, the rest of the accumulated time is dropped;
                // Unity instead bounds the fixed steps by capping a frame's game time at
                // Time.maximumDeltaTime.
                if (steps == 50) { fixedAccumulator = 0; break; }
                fixedAccumulator -= Time.fixedDeltaTime;
                Send("FixedUpdate");
            }
            Send("Update");

            foreach (var co in coroutines.ToArray())
            {
                if (!Object.Alive(co.owner)) co.done = true;
                else if (co.owner.gameObject.activeInHierarchy && co.Ready) co.Step();
            }
            coroutines.RemoveAll(c => c.done);

            Send("LateUpdate");
            // OnGUI is called once per frame here, whereas Unity calls it at least twice a frame
            // (once for the layout event and once for the repaint) and once more for each input
            // event.
            Send("OnGUI");

            var due = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (var o in due) DestroyNow(o);
            Input.EndFrame();
            if (quitRequested) Quit();
        }

        /// <summary>The app ends: the scripts get OnApplicationQuit once.</summary>
        public static void Quit()
        {
            if (HasQuit) return;
            HasQuit = true;
            SendToAll("OnApplicationQuit");
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void Seconds(float realSeconds) { Frames(FramesFor(realSeconds)); }
        public static int FramesFor(float realSeconds) { return Math.Max(1, (int)Math.Round(realSeconds / FrameTime)); }

        /// <summary>Drops every scene object and registered prefab; resets Time, Input and PlayerPrefs (in memory).</summary>
        public static void Reset()
        {
            foreach (var go in allObjects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            allObjects.Clear(); destroyQueue.Clear(); coroutines.Clear();
            fixedAccumulator = 0;
            HasQuit = quitRequested = false;
            Resources.prefabs.Clear();
            Time.Reset(); Input.Reset(); PlayerPrefs.Reset();
        }

        /// <summary>Calls the method (any visibility) on every active and enabled MonoBehaviour in the scene.</summary>
        public static void SendToAll(string message, params object[] args)
        {
            foreach (var b in Behaviours().ToList())
                if (Object.Alive(b) && b.isActiveAndEnabled) Call(b, message, args);
        }

        /// <summary>Trigger enter/exit between two objects: each side gets OnTriggerEnter/OnTriggerExit(Collider other).</summary>
        public static void Touch(GameObject a, GameObject b, bool enter)
        {
            // Unity sends trigger messages only when both objects have colliders and at least one
            // has a Rigidbody; this call sends them whatever the two objects carry, and an object
            // without a Collider is passed as a null other.
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            Trigger(a, ca, cb, enter);
            Trigger(b, cb, ca, enter);
        }

        static void Trigger(GameObject self, Collider own, Collider other, bool enter)
        {
            if (!Object.Alive(self) || !self.activeInHierarchy) return;
            var targets = new List<GameObject> { self };
            var rb = own == null ? null : own.attachedRigidbody;
            if (rb != null && rb.gameObject != self) targets.Add(rb.gameObject);
            foreach (var t in targets)
                foreach (var mb in t.GetComponents<MonoBehaviour>())
                    Call(mb, enter ? "OnTriggerEnter" : "OnTriggerExit", other);
        }

        // ---- Internals ----

        internal static GameObject[] SceneObjects()
        {
            return allObjects.Where(g => !g.destroyed && !g.isAsset).ToArray();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (var go in SceneObjects())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour) yield return (MonoBehaviour)c;
        }

        static void Send(string message)
        {
            foreach (var b in Behaviours().ToList())
                if (Object.Alive(b) && b.started && b.isActiveAndEnabled) Call(b, message);
        }

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
            methods[key] = m;
            return m;
        }

        /// <summary>Calls a message on a component; an exception is logged and the caller goes on.</summary>
        internal static object Call(Component target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // Awake on first activation, then OnEnable when enabled.
        internal static void Activate(Component c)
        {
            var b = c as Behaviour;
            if (b == null) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (Object.Alive(b) && b.enabledValue && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        static void Deactivate(Component c)
        {
            var b = c as Behaviour;
            if (b == null || !b.awoken) return;
            if (b.enabledValue) Call(b, "OnDisable");
            if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, x => true);
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
                foreach (var ch in list[i].transform.children) list.Add(ch.gameObject);
            return list;
        }

        // Runs a change of activeSelf or parent, then sends OnEnable/OnDisable to what changed state.
        internal static void ChangeActivation(GameObject go, Action change)
        {
            var tree = Subtree(go);
            var before = tree.Select(g => g.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                var g = tree[i];
                if (g.isAsset || g.destroyed || before[i] == g.activeInHierarchy) continue;
                foreach (var c in g.components.ToArray())
                {
                    if (!Object.Alive(c)) continue;
                    if (before[i]) Deactivate(c);
                    else if (g.activeInHierarchy) Activate(c);
                }
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            foreach (var g in Subtree(go))
                if (g.activeInHierarchy)
                    foreach (var c in g.components.ToArray())
                        if (Object.Alive(c) && Object.Alive(g) && g.activeInHierarchy) Activate(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines)
                if (c.owner == owner && which(c)) c.done = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            var go = obj as GameObject;
            // Destroying a Transform destroys its whole GameObject here, whereas Unity refuses to
            // destroy a Transform and logs an error saying to destroy the GameObject instead.
            if (go == null && obj is Transform) go = ((Transform)obj).gameObject;
            if (go != null)
            {
                var tree = Subtree(go);
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray()) Disable(c, g);
                foreach (var g in tree)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                }
                var p = go.transform.parentField;
                if (p != null) p.children.Remove(go.transform);
                allObjects.RemoveAll(g => g.destroyed);
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                Disable(comp, comp.gameObject);
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void Disable(Component c, GameObject g)
        {
            var b = c as Behaviour;
            if (b == null || !Object.Alive(b)) return;
            if (!g.isAsset && g.activeInHierarchy) Deactivate(b);
            if (b.awoken && !g.isAsset) Call(b, "OnDestroy");
            if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, x => true);
        }
    }
}
