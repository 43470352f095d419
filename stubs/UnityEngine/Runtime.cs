// Stand-in for Unity's player loop (UnityEngine internals): object registry, message dispatch, frames, destroys, scenes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Finds and calls Unity messages by name: any access level, the most-derived declaration only.
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo[]> _cache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Find(Type type, string name)
        {
            if (_cache.TryGetValue((type, name), out var found)) return found;
            found = Array.Empty<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var ms = Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
                if (ms.Length > 0)
                {
                    found = ms;
                    break;
                }
            }
            _cache[(type, name)] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour b, string name)
        {
            return Find(b.GetType(), name).Length > 0;
        }

        // Calls b.name(arg) (or b.name() when no one-argument form takes arg); false when b has no such method.
        internal static bool Send(MonoBehaviour b, string name, object arg = null, bool useArg = false)
        {
            var methods = Find(b.GetType(), name);
            if (methods.Length == 0) return false;
            MethodInfo pick = null;
            object[] args = null;
            foreach (var m in methods)
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg))
                {
                    pick = m;
                    args = new[] { arg };
                    break;
                }
            }
            if (pick == null) pick = Array.Find(methods, m => m.GetParameters().Length == 0);
            if (pick == null)
            {
                pick = methods[0];
                var pt = pick.GetParameters()[0].ParameterType;
                if (arg != null && !pt.IsInstanceOfType(arg))
                {
                    Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + ": wrong argument type");
                    return true;
                }
                args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try
            {
                pick.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }
    }

    internal static class Runtime
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static double Time;
        internal static int FrameCount;
        internal static bool InFrame;
        internal static bool InEndOfFrame;
        internal static int BuildDepth;
        internal static readonly List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
        internal static string ActiveScene = "";
        internal static string PendingScene;
        private static readonly HashSet<GameObject> _dying = new HashSet<GameObject>();
        private static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, double>> _destroys = new List<KeyValuePair<Object, double>>();

        internal static List<GameObject> SceneObjects()
        {
            return Objects.FindAll(go => !go._destroyed && !go.IsAsset);
        }

        internal static List<T> SceneComponents<T>() where T : class
        {
            var list = new List<T>();
            foreach (var go in SceneObjects())
            {
                foreach (var c in go._components)
                {
                    if (c is T t) list.Add(t);
                }
            }
            return list;
        }

        internal static void Hierarchy(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.transform._children) Hierarchy(child.gameObject, into);
        }

        // Every MonoBehaviour under go (which is active in hierarchy now), for Deactivated.
        internal static List<MonoBehaviour> ActiveBehaviours(GameObject go)
        {
            var gos = new List<GameObject>();
            Hierarchy(go, gos);
            var list = new List<MonoBehaviour>();
            foreach (var g in gos)
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g._components)
                {
                    if (c is MonoBehaviour b) list.Add(b);
                }
            }
            return list;
        }

        // Awake + OnEnable for what has become active under go (not for assets, not inside a Build).
        internal static void Activate(GameObject go)
        {
            if (BuildDepth > 0 || go._destroyed || go.IsAsset || !go.activeInHierarchy) return;
            var gos = new List<GameObject>();
            Hierarchy(go, gos);
            foreach (var g in gos)
            {
                foreach (var c in g._components.ToArray())
                {
                    if (c is MonoBehaviour b) Wake(b);
                }
            }
        }

        private static void Wake(MonoBehaviour b)
        {
            if (b._destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b._awoken)
            {
                b._awoken = true;
                _pendingStart.Add(b);
                Messages.Send(b, "Awake");
            }
            if (!b._destroyed && b.enabled && b.gameObject.activeInHierarchy && !b._onEnabled)
            {
                b._onEnabled = true;
                Messages.Send(b, "OnEnable");
            }
        }

        internal static void Deactivated(List<MonoBehaviour> behaviours)
        {
            foreach (var b in behaviours)
            {
                Coroutines.Stop(b, c => true);
                if (b._onEnabled && !b._destroyed)
                {
                    b._onEnabled = false;
                    Messages.Send(b, "OnDisable");
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            var b = behaviour as MonoBehaviour;
            if (b == null || !b._awoken || b._destroyed || BuildDepth > 0) return;
            if (b.isActiveAndEnabled && !b._onEnabled)
            {
                b._onEnabled = true;
                Messages.Send(b, "OnEnable");
            }
            else if (!b.enabled && b._onEnabled)
            {
                b._onEnabled = false;
                Messages.Send(b, "OnDisable");
            }
        }

        internal static void Build(Action build)
        {
            BuildDepth++;
            try
            {
                build();
            }
            finally
            {
                BuildDepth--;
            }
            if (BuildDepth > 0) return;
            foreach (var go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go._components.ToArray())
                {
                    if (c is MonoBehaviour b && (!b._awoken || (b.enabled && !b._onEnabled))) Wake(b);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            _destroys.Add(new KeyValuePair<Object, double>(obj, Time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b) Retire(b);
                if (c._destroyed) return;
                c._destroyed = true;
                c.gameObject._components.Remove(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void Retire(MonoBehaviour b)
        {
            Coroutines.Stop(b, c => true);
            Coroutines.CancelInvoke(b, null);
            if (b._onEnabled)
            {
                b._onEnabled = false;
                Messages.Send(b, "OnDisable");
            }
            if (b._awoken)
            {
                b._awoken = false;
                Messages.Send(b, "OnDestroy");
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (!_dying.Add(go)) return;
            var gos = new List<GameObject>();
            Hierarchy(go, gos);
            foreach (var g in gos)
            {
                foreach (var c in g._components.ToArray())
                {
                    if (c is MonoBehaviour b) Retire(b);
                }
            }
            _dying.Remove(go);
            foreach (var g in gos)
            {
                g._destroyed = true;
                foreach (var c in g._components) c._destroyed = true;
            }
            var parent = go.transform.parent;
            if (parent != null) parent._children.Remove(go.transform);
            go.transform._parent = null;
            foreach (var g in gos) Objects.Remove(g);
        }

        private static void ProcessDestroys()
        {
            while (true)
            {
                var due = _destroys.FindAll(d => d.Value <= Time + 1e-6);
                if (due.Count == 0) return;
                _destroys.RemoveAll(d => d.Value <= Time + 1e-6);
                foreach (var d in due) DestroyNow(d.Key);
            }
        }

        private static void RunStarts()
        {
            while (true)
            {
                _pendingStart.RemoveAll(b => b._destroyed);
                var ready = _pendingStart.FindAll(b => b.isActiveAndEnabled);
                if (ready.Count == 0) return;
                foreach (var b in ready)
                {
                    _pendingStart.Remove(b);
                    if (b._destroyed || !b.isActiveAndEnabled) continue;
                    b._started = true;
                    Messages.Send(b, "Start");
                }
            }
        }

        private static void Dispatch(string message)
        {
            var list = SceneComponents<MonoBehaviour>().FindAll(b => b._started && Messages.Has(b, message));
            foreach (var b in list)
            {
                if (!b._destroyed && b.isActiveAndEnabled) Messages.Send(b, message);
            }
        }

        internal static void Step()
        {
            InFrame = true;
            try
            {
                FrameCount++;
                Time += EngineHost.DeltaTime;
                RunStarts();
                Input.NextFrame();
                // FixedUpdate runs exactly once per Step here. Unity runs it zero or more times
                // per frame, once for each fixed timestep that fits in the elapsed time.
                Dispatch("FixedUpdate");
                Physics.UpdateTriggers();
                Physics2D.UpdateTriggers();
                Dispatch("Update");
                Coroutines.Tick();
                foreach (var a in SceneComponents<Animator>()) a.Tick();
                Dispatch("LateUpdate");
                InEndOfFrame = true;
                Coroutines.EndOfFrame();
                InEndOfFrame = false;
                // Queued destroys happen here after the end-of-frame coroutines. Unity finishes
                // destruction after the update loop and before rendering, so the objects are
                // already gone when WaitForEndOfFrame resumes.
                ProcessDestroys();
            }
            finally
            {
                InFrame = false;
                InEndOfFrame = false;
            }
            if (PendingScene != null)
            {
                var scene = PendingScene;
                PendingScene = null;
                LoadSceneNow(scene);
            }
        }

        internal static int SceneIndex(string name)
        {
            return Scenes.FindIndex(s => s.Key == name);
        }

        internal static void RequestScene(string name)
        {
            if (SceneIndex(name) < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            PendingScene = name;
        }

        internal static void LoadSceneNow(string name)
        {
            int index = SceneIndex(name);
            if (index < 0)
            {
                RequestScene(name);
                return;
            }
            foreach (var go in SceneObjects())
            {
                if (!go._destroyed && go.transform.parent == null && !go._dontDestroyOnLoad) DestroyGameObject(go);
            }
            // As in Unity, the first scene of a launch gets no OnLevelWasLoaded.
            bool first = ActiveScene == "";
            ActiveScene = name;
            Build(Scenes[index].Value);
            if (first) return;
            foreach (var b in SceneComponents<MonoBehaviour>())
            {
                if (!b._destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, "OnLevelWasLoaded", index);
            }
        }

        // Destroys scene objects (with their messages) and, when assets too, every object; clears the frame state.
        internal static void Clear(bool assets)
        {
            foreach (var go in Objects.ToArray())
            {
                if (!go._destroyed && go.transform.parent == null && (assets || !go.IsAsset)) DestroyGameObject(go);
            }
            if (assets) Objects.Clear();
            _pendingStart.Clear();
            _destroys.Clear();
            Coroutines.Clear();
            Physics.Clear();
            Physics2D.Clear();
            Input.Clear();
            PendingScene = null;
            ActiveScene = "";
            Time = 0;
            FrameCount = 0;
            BuildDepth = 0;
        }
    }
}
