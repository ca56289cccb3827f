// Stand-in for the Unity engine's player loop: scene objects, lifecycle messages by reflection (Awake,
// OnEnable, OnDisable, Start, FixedUpdate, Update, OnTriggerEnter, OnApplicationQuit), coroutines, trigger
// checks, copies made by Instantiate, and the frame that the host program (player/) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal int readyFrame;
        internal double wakeTime;
        internal bool done;
    }

    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<GameObject> pending = new List<GameObject>();
        static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static int building, pendingScene = -1;
        static bool tapPending;
        static double fixedAccumulator;

        internal static int frame;
        internal static bool inFixedStep, mouseDown;
        internal static double time;

        /// <summary>Errors thrown by the game's scripts; like Unity, the frame goes on after one.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Forgets every scene object, asset, time and setting, as a new start of the program.</summary>
        public static void Reset()
        {
            objects.Clear(); behaviours.Clear(); colliders.Clear(); coroutines.Clear(); pending.Clear();
            overlaps.Clear(); scenes.Clear(); Errors.Clear();
            building = 0; pendingScene = -1; tapPending = mouseDown = false; fixedAccumulator = 0;
            frame = 0; time = 0;
            Time.timeScale = 1f;
            Resources.prefabs.Clear();
            PlayerPrefs.Unload();
            DG.Tweening.TweenManager.Clear();
            PathologicalGames.PoolManager.Pools.Clear();
            Handheld.VibrateCount = 0;
        }

        /// <summary>Registers the code that builds a scene, for SceneManager.LoadScene.</summary>
        public static void AddScene(int index, Action build) => scenes[index] = build;

        /// <summary>Builds scene 0 and runs Awake, OnEnable and Start, as the Unity player does at launch.</summary>
        public static void Launch() => LoadSceneNow(0);

        /// <summary>Objects made inside build get Awake and OnEnable only once it ends, in creation order.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0) FinishBuild();
        }

        internal static void RequestScene(int index) => pendingScene = index;

        static void LoadSceneNow(int index)
        {
            pendingScene = -1;
            // Every root object is destroyed, whereas Unity keeps objects marked DontDestroyOnLoad
            // across a scene load.
            foreach (var go in SceneObjects().Where(g => ReferenceEquals(g.transform.parentTransform, null)).ToList())
                Destroy(go);
            Build(scenes[index]);
            RunPendingStarts();
        }

        /// <summary>The live scene objects, in creation order (prefab assets are not in the scene).</summary>
        public static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.isAsset).ToList();

        /// <summary>The player presses the screen: Input.GetMouseButtonDown(0) is true during the next frame.</summary>
        public static void Tap() => tapPending = true;

        public static void Quit()
        {
            foreach (var b in behaviours.ToList())
                if (!b.destroyed && b.awoken) Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>One frame of 1/60 s: fixed steps with trigger checks, pending Starts, Update, coroutines, tweens.</summary>
        public static void Step()
        {
            if (pendingScene >= 0) LoadSceneNow(pendingScene);
            frame++;
            // Each frame lasts exactly 1/60 s of unscaled time, so deltaTime is that times
            // timeScale. Unity measures each frame's real duration.
            float unscaled = 1f / 60f, scaled = unscaled * Time.timeScale;
            Time.deltaTimeValue = scaled;
            time += scaled;
            mouseDown = tapPending;
            tapPending = false;

            fixedAccumulator += scaled;
            while (Time.timeScale > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-7)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedStep = true;
                try
                {
                    foreach (var b in Running()) Call(b, "FixedUpdate");
                    PhysicsStep();
                }
                finally { inFixedStep = false; }
            }

            RunPendingStarts();
            // No LateUpdate, trigger stay or exit, or collision message is ever sent here, and
            // Unity sends each of them.
            foreach (var b in Running()) Call(b, "Update");
            mouseDown = false;
            RunCoroutines(false);
            DG.Tweening.TweenManager.Step(scaled, unscaled);
            RunCoroutines(true);
        }

        static List<MonoBehaviour> Running() =>
            behaviours.Where(b => b.started && b.enabled && !b.destroyed && b.gameObject.activeState).ToList();

        public static void RunPendingStarts()
        {
            while (true)
            {
                var ready = behaviours.Where(b => b.awoken && !b.started && b.enabled && !b.destroyed && b.gameObject.activeState).ToList();
                if (ready.Count == 0) return;
                foreach (var b in ready)
                {
                    if (b.started || !b.gameObject.activeState) continue;
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
                }
            }
        }

        // ---- objects and lifecycle ----

        internal static void Created(GameObject go)
        {
            objects.Add(go);
            if (building > 0) pending.Add(go);
            else Refresh(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is UI.Graphic && !(c.gameObject.transform is RectTransform)) ToRectTransform(c.gameObject);
            if (c is Collider col) colliders.Add(col);
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                if (b.gameObject.activeState) Enable(b);
            }
        }

        static void ToRectTransform(GameObject go)
        {
            var old = go.transform;
            var rect = new RectTransform { gameObject = go };
            rect.CopyLocal(old);
            rect.parentTransform = old.parentTransform;
            if (!ReferenceEquals(old.parentTransform, null))
                old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rect;
            foreach (var child in old.children) { child.parentTransform = rect; rect.children.Add(child); }
            go.components[go.components.IndexOf(old)] = rect;
            go.transform = rect;
        }

        static void Enable(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.destroyed && b.gameObject.activeState) Call(b, "OnEnable");
        }

        /// <summary>Sends OnEnable (after Awake the first time) or OnDisable where activeInHierarchy changed.</summary>
        internal static void Refresh(GameObject go)
        {
            if (building > 0 || go.isAsset || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now != go.activeState)
            {
                go.activeState = now;
                foreach (var c in go.components.ToList())
                {
                    if (!(c is MonoBehaviour b) || b.destroyed) continue;
                    if (now) Enable(b);
                    else
                    {
                        if (b.awoken && b.enabled) Call(b, "OnDisable");
                        StopCoroutines(b);
                    }
                }
                if (!now) overlaps.RemoveWhere(p => p.Item1.gameObject == go || p.Item2.gameObject == go);
                foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject);
            }
        }

        static void FinishBuild()
        {
            var made = pending.ToList();
            pending.Clear();
            foreach (var go in made)
            {
                if (go.destroyed || go.isAsset || go.activeState || !go.activeInHierarchy) continue;
                go.activeState = true;
                foreach (var c in go.components.ToList())
                    if (c is MonoBehaviour b && !b.destroyed) Enable(b);
            }
        }

        /// <summary>Takes a tree out of the scene: it becomes an asset that only copies come from.</summary>
        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (var c in go.components)
            {
                if (c is MonoBehaviour b) behaviours.Remove(b);
                if (c is Collider col) colliders.Remove(col);
            }
            foreach (var child in go.transform.children) MakeAsset(child.gameObject);
        }

        internal static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is Component comp && !(obj is Transform))
            {
                // No OnDestroy is ever sent here, either for a component or for a GameObject's
                // tree. Unity sends it after OnDisable.
                if (comp is MonoBehaviour mb && mb.awoken && mb.enabled && comp.gameObject.activeState) Call(mb, "OnDisable");
                Forget(comp);
                comp.gameObject.components.Remove(comp);
                return;
            }
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            go.SetActive(false);
            var t = go.transform;
            if (!ReferenceEquals(t.parentTransform, null)) t.parentTransform.children.Remove(t);
            t.parentTransform = null;
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) Forget(c);
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b) { StopCoroutines(b); behaviours.Remove(b); }
            if (c is Collider col) colliders.Remove(col);
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (name == "OnTriggerEnter" ? 1 : 0));
                if (m != null) break;
            }
            return methods[(type, name)] = m;
        }

        static object Call(MonoBehaviour b, string name, params object[] args)
        {
            var m = Find(b.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return null;
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // Returns null silently for an inactive owner, whereas Unity logs an error that the
            // coroutine couldn't be started.
            if (!owner || !owner.gameObject.activeState) return null;
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner).ToList()) { co.done = true; coroutines.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); more = false; co.stack.Clear(); }
                if (co.done) return;
                if (!more) { if (co.stack.Count > 0) co.stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                // Any other yielded value waits one frame here, including a Coroutine returned by
                // StartCoroutine. Unity waits for that coroutine to finish.
                co.waiting = top.Current;
                co.readyFrame = frame + 1;
                if (co.waiting is WaitForSeconds w) co.wakeTime = time + w.seconds;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || frame < co.readyFrame || (co.waiting is WaitForEndOfFrame) != endOfFrame) continue;
                if (co.waiting is WaitForSeconds && time + 1e-6 < co.wakeTime) continue;
                if (co.waiting is WaitUntil until)
                {
                    bool ok;
                    try { ok = until.predicate(); }
                    catch (Exception e) { Report(e); ok = false; }
                    if (!ok) continue;
                }
                Advance(co);
            }
        }

        // ---- triggers ----

        static void PhysicsStep()
        {
            var active = colliders.Where(c => !c.destroyed && c.enabled && c.gameObject.activeState).ToList();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            foreach (var a in active)
            {
                if (a.GetComponent<Rigidbody>() == null) continue;
                foreach (var b in active)
                {
                    if (b.gameObject == a.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    var key = b.GetComponent<Rigidbody>() != null && b.GetHashCode() < a.GetHashCode() ? (b, a) : (a, b);
                    if (now.Contains(key) || !a.Overlaps(b)) continue;
                    now.Add(key);
                    if (!overlaps.Contains(key)) entered.Add(key);
                }
            }
            overlaps = now;
            foreach (var (a, b) in entered)
            {
                foreach (var (self, other) in new[] { (a, b), (b, a) })
                {
                    if (!self.gameObject.activeState || !other.gameObject.activeState) break;
                    foreach (var c in self.gameObject.components.ToList())
                        if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) Call(mb, "OnTriggerEnter", other);
                }
            }
        }

        // ---- copies ----

        internal static Object Clone(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = null;
            Build(() =>
            {
                copy = CopyTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            });
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.activeSelfValue = source.activeSelfValue;
            if (source.transform is RectTransform) ToRectTransform(go);
            go.transform.CopyLocal(source.transform);
            if (!ReferenceEquals(parent, null)) { go.transform.parentTransform = parent; parent.children.Add(go.transform); }
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            foreach (var c in go.components) if (!(c is Transform)) ComponentAdded(c);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            // Every instance field is copied, private and unserialized ones too. Unity's
            // Instantiate copies only serialized fields and leaves the rest at their defaults.
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, MapValue(f.GetValue(from), map));
            to.AfterClone();
        }

        static object MapValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            switch (v)
            {
                case Events.UnityEventBase e: return e.CopyWith(d => (Delegate)MapValue(d, map));
                case Delegate d:
                    var parts = d.GetInvocationList();
                    if (parts.Length > 1) return Delegate.Combine(parts.Select(p => (Delegate)MapValue(p, map)).ToArray());
                    return d.Target != null && map.TryGetValue(d.Target, out var target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
                case Array a:
                    var arr = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < arr.Length; i++) arr.SetValue(MapValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(MapValue(item, map));
                    return copy;
            }
            // Other reference values, such as dictionaries or instances of plain classes, end up
            // shared by the original and the copy here. Unity gives the copy its own serialized
            // data.
            return v;
        }
    }
}
