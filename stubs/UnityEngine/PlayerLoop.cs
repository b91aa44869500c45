// Stand-in for Unity's player loop and scene loading, for the host program to drive: not part of Unity's
// API. One Step is one frame of a given length: Start, Update, invokes, coroutines, LateUpdate, then the
// objects destroyed during the frame go. No wall clock is read, so every run repeats exactly.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static bool building;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>False once Application.Quit was called.</summary>
        public static bool Running { get; internal set; } = true;

        /// <summary>A prefab: an object out of the scene that neither wakes, updates nor gets found; Instantiate copies it.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, true, new Type[0]);
        }

        /// <summary>Registers the code that builds the scene of a build index, for SceneManager.LoadScene.</summary>
        public static void RegisterScene(int buildIndex, Action build)
        {
            scenes[buildIndex] = build;
        }

        /// <summary>The key is down during the next frame.</summary>
        public static void Press(KeyCode key)
        {
            Input.next.Add(key);
        }

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            Input.down = Input.next;
            Input.next = new HashSet<KeyCode>();
            Flush();
            foreach (var b in Scripts())
                if (b.awake && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    b.Send("Start");
                }
            Run("Update");
            foreach (var call in invokes.ToArray())
                if (call.owner.destroyed || Time.time >= call.time)
                {
                    invokes.Remove(call);
                    if (!call.owner.destroyed)
                        call.owner.Send(call.method);
                }
            foreach (var c in coroutines.ToArray())
                if (coroutines.Contains(c) && c.Due)
                    c.Resume();
            Run("LateUpdate");
            Flush();
        }

        /// <summary>Destroys every object and starts time again, for tests.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null)
                    Object.DestroyNow(go);
            objects.Clear();
            doomed.Clear();
            coroutines.Clear();
            invokes.Clear();
            Time.Reset();
            Random.InitState(0);
            AudioListener.volume = 1;
            Running = true;
        }

        static List<MonoBehaviour> Scripts()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        static void Run(string message)
        {
            foreach (var b in Scripts())
                if (b.started && b.isActiveAndEnabled)
                    b.Send(message);
        }

        internal static void Flush()
        {
            while (doomed.Count > 0)
            {
                var obj = doomed[0];
                doomed.RemoveAt(0);
                Object.DestroyNow(obj);
            }
        }

        internal static void LoadScene(int buildIndex)
        {
            Flush();
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && !go.kept)
                    Object.DestroyNow(go);
            objects.RemoveAll(g => g.transform.root.gameObject.isPrefab);
            SceneManagement.SceneManager.active = buildIndex;
            int first = objects.Count;
            // As Unity does, the scene is built whole before any of its objects wakes.
            building = true;
            try
            {
                scenes[buildIndex]();
            }
            finally
            {
                building = false;
            }
            foreach (var go in objects.Skip(first).ToArray())
                if (go.transform.parent == null && go.activeInHierarchy)
                    GameObject.Visit(go, true);
            Flush();
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
                methods[key] = m;
            }
            return m;
        }
    }
}
