// Stand-in for Unity's player loop: keeps the live objects, sends the MonoBehaviour messages,
// steps coroutines, Invoke calls and deferred destroys on a simulated clock. The start program and
// the tests drive it with Step, RunFrames and RunUntil.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Runtime
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<(float time, Action action)> scheduled = new List<(float, Action)>();
        private static readonly Queue<Action> mainThread = new Queue<Action>();
        private static readonly object mainThreadLock = new object();
        internal static int pendingWebRequests;
        /// <summary>Web requests still on their way to or from the server.</summary>
        internal static int requestsInFlight;
        /// <summary>Counts the resets: a web request started before the last one is not answered after it.</summary>
        internal static int generation;

        /// <summary>Seconds of simulated time a frame lasts.</summary>
        public static float FrameTime = 1f / 60f;

        public static IEnumerable<GameObject> AllGameObjects() => gameObjects.Where(g => !g.destroyed).ToList();

        /// <summary>Runs an action on the frame loop's thread at the next frame (used by web requests).</summary>
        public static void Post(Action action)
        {
            lock (mainThreadLock) mainThread.Enqueue(action);
        }

        internal static void Schedule(float time, Action action) => scheduled.Add((time, action));

        internal static void PendingDestroy(Object obj)
        {
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        /// <summary>Runs one frame: main-thread posts, Start, Update, coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void Step()
        {
            // Each frame moves the clock by exactly FrameTime, however much real time passes,
            // unlike Unity, whose frame time follows the real duration of the frame.
            Time.Advance(FrameTime);
            List<Action> posted;
            lock (mainThreadLock) { posted = mainThread.ToList(); mainThread.Clear(); }
            foreach (var a in posted) a();

            var due = scheduled.Where(s => s.time <= Time.time).ToList();
            foreach (var s in due) { scheduled.Remove(s); s.action(); }

            var behaviours = LiveBehaviours();
            foreach (var b in behaviours) if (b.IsRunning) b.CallStart();
            // FixedUpdate runs exactly once per frame here, unlike Unity, which runs it on its own
            // fixed timestep, zero or more times in a frame.
            foreach (var b in behaviours) if (b.IsRunning) b.Send("FixedUpdate");
            foreach (var b in behaviours) if (b.IsRunning && b.started) b.Send("Update");
            foreach (var b in LiveBehaviours()) b.StepCoroutines(false);
            foreach (var b in behaviours) if (b.IsRunning && b.started) b.Send("LateUpdate");
            foreach (var b in LiveBehaviours()) b.StepCoroutines(true);
            FlushDestroys();
        }

        internal static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in gameObjects.ToList())
                if (!go.destroyed)
                    foreach (var c in go.components.ToList())
                        if (c is MonoBehaviour m && !m.destroyed) list.Add(m);
            return list;
        }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Steps frames until the condition holds or maxSeconds of simulated time pass;
        /// while web requests are in flight it also waits for them in real time (at most 30 s).</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f)
        {
            float end = Time.time + maxSeconds;
            var realEnd = DateTime.UtcNow.AddSeconds(30 + maxSeconds);
            // Frames since the last web request was answered: its callers may take a few frames to go on.
            int idle = 0;
            while (!condition())
            {
                idle = pendingWebRequests > 0 ? 0 : idle + 1;
                if (Time.time >= end && idle > 60) return false;
                if (DateTime.UtcNow > realEnd) return false;
                if (pendingWebRequests > 0) Thread.Sleep(1);
                Step();
            }
            return true;
        }

        /// <summary>Steps frames for the given simulated (unscaled) time, whatever web requests are in flight.</summary>
        public static void RunSeconds(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end) Step();
        }

        /// <summary>Destroys every object and clears the clock, scenes, prefs in memory and queues, and reseeds Random (for tests).</summary>
        public static void Reset()
        {
            // Requests of the objects torn down reach the server before the next test sets its data.
            var until = DateTime.UtcNow.AddSeconds(10);
            while (requestsInFlight > 0 && DateTime.UtcNow < until) System.Threading.Thread.Sleep(1);
            // As when a scene unloads, each behaviour gets OnDisable and OnDestroy, so it lets go of static events.
            foreach (var go in gameObjects.ToList())
                foreach (var c in go.components.ToList())
                    if (!c.destroyed) { try { DestroyComponent(c, go.activeInHierarchy); } catch (Exception) { } }
            foreach (var go in gameObjects.ToList()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            gameObjects.Clear();
            pendingDestroy.Clear();
            scheduled.Clear();
            lock (mainThreadLock) mainThread.Clear();
            Time.ResetClock();
            Random.InitState(0);
            generation++;
            pendingWebRequests = 0;
            SceneManagement.SceneManager.ResetScenes();
            OnReset?.Invoke();
        }

        /// <summary>Other stand-ins clear their own state here.</summary>
        public static event Action OnReset;

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                bool wasActive = go.activeInHierarchy;
                foreach (var c in go.components.ToList()) DestroyComponent(c, wasActive);
                go.transform.SetParent(null);
                go.destroyed = true;
                gameObjects.Remove(go);
            }
            else if (obj is Component c)
            {
                // A Transform is left in place with no error, unlike Unity, which refuses to
                // destroy a Transform and logs an error.
                if (c is Transform) return;
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour m)
            {
                if (active && m.enabled && m.awoken) m.Send("OnDisable");
                m.StopAllCoroutines();
                if (m.awoken) m.Send("OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- messages -------------------------------------------------------------------------
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found)) return found;
            MethodInfo m = null;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            messages[(type, name)] = m;
            return m;
        }

        internal static object Invoke(object target, MethodInfo m)
        {
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        /// <summary>What Unity's serializer does for a new component: its serialized strings,
        /// arrays, lists, events and serializable classes start empty rather than null.</summary>
        internal static void FillSerializedFields(object target)
        {
            for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(target) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    var type = f.FieldType;
                    if (type == typeof(string)) f.SetValue(target, "");
                    else if (type.IsArray) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                    else if (typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type)) continue;
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(type));
                    else if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(type) || (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null))
                        f.SetValue(target, Activator.CreateInstance(type));
                }
            }
        }

        // ---- Instantiate ----------------------------------------------------------------------
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                // MemberwiseClone gives a shallow copy, so arrays, lists and objects referenced by
                // a copied asset stay shared with the original, unlike Unity, which copies the
                // object's serialized data.
                var copy = (Object)CloneShallow(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var newGo = CloneTree(sourceGo, map);
            newGo.name = sourceGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Value is Component comp && !(comp is Transform)) RemapFields(comp, map);
            if (parent != null) newGo.transform.SetParent(parent, worldPositionStays);
            if (position.HasValue) newGo.transform.position = position.Value;
            if (rotation.HasValue) newGo.transform.rotation = rotation.Value;
            newGo.AwakeTree();
            return original is GameObject ? newGo : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform);
            map[source] = go;
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfField = source.activeSelf;
            go.awakeSuspended = true;
            source.transform.CopyTo(go.transform);
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)CloneShallow(c);
                copy.AttachTo(go);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static object CloneShallow(object o)
        {
            // Every field is copied, serialized or not, unlike Unity's Instantiate, which copies
            // only the serialized fields.
            var copy = memberwiseClone.Invoke(o, null);
            if (copy is Object uo) { uo.destroyed = false; uo.ResetId(); }
            if (copy is MonoBehaviour mb) mb.ResetRuntimeState();
            return copy;
        }

        private static void RemapFields(object target, Dictionary<object, object> map)
        {
            for (var t = target.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.FieldType.IsValueType) continue;
                    var value = f.GetValue(target);
                    if (value == null) continue;
                    if (value is Object && map.TryGetValue(value, out var mapped)) f.SetValue(target, mapped);
                    else if (value is Array arr)
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) != null && map.TryGetValue(copy.GetValue(i), out var m)) copy.SetValue(m, i);
                        f.SetValue(target, copy);
                    }
                    else if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
                    {
                        var copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (var item in list) copy.Add(item != null && map.TryGetValue(item, out var m) ? m : item);
                        f.SetValue(target, copy);
                    }
                    else if (value is UnityEngine.Events.UnityEventBase ev) f.SetValue(target, ev.CloneEvent());
                    else if (value is IList plainList && value.GetType().IsGenericType && !f.FieldType.IsValueType)
                        f.SetValue(target, Activator.CreateInstance(value.GetType(), plainList));
                    // Unity does not serialize dictionaries: a copy gets its own one, not the original's.
                    else if (value is IDictionary && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>))
                        f.SetValue(target, Activator.CreateInstance(value.GetType(), value));
                }
            }
        }
    }
}
