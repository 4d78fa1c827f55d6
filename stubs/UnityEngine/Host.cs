// The stand-in's own host part (no Unity type): the frame loop that Unity's player runs. It
// calls Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable and OnDestroy,
// resumes coroutines, destroys objects at the end of the frame and loads registered scenes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static int loading, order, pendingScene = -1;
        private static float fixedAccumulator;

        /// <summary>Exceptions thrown by the game's scripts; like the engine, the frame goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static int ActiveSceneIndex { get; private set; } = -1;

        public static string ActiveSceneName
        {
            get { return scenes.TryGetValue(ActiveSceneIndex, out var s) ? s.Key : ""; }
        }

        /// <summary>Registers a scene: its build index, its name and the code that sets up its objects.</summary>
        public static void RegisterScene(int index, string name, Action build)
        {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        internal static int SceneIndex(string name)
        {
            foreach (var s in scenes) if (s.Value.Key == name) return s.Key;
            throw new ArgumentException("Scene '" + name + "' is not registered");
        }

        /// <summary>Forgets every object, scene and pending call: a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in scene)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            scene.Clear();
            pendingDestroy.Clear();
            scenes.Clear();
            Errors.Clear();
            pendingScene = -1;
            ActiveSceneIndex = -1;
            loading = 0;
            fixedAccumulator = 0f;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            RenderSettings.Reset();
            QualitySettings.Reset();
            Screen.Reset();
            Debug.Reset();
            Advertisements.Advertisement.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
        }

        /// <summary>Loads a registered scene at once, as the player does with scene 0 at launch.</summary>
        public static void LoadNow(int index)
        {
            pendingScene = -1;
            foreach (GameObject go in scene.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
            ActiveSceneIndex = index;
            loading++;
            try { scenes[index].Value(); }
            finally { loading--; }
            foreach (GameObject go in scene.ToArray())
                if (!go.destroyed && go.activeInHierarchy) Wake(go);
        }

        internal static void RequestLoad(int index)
        {
            // An index that is not registered throws in this stub, while Unity's scene loading
            // logs an error for a scene that is not in the build.
            if (!scenes.ContainsKey(index)) throw new ArgumentException("Scene " + index + " is not registered");
            pendingScene = index;
        }

        /// <summary>Marks an object and its children as an asset (a prefab): it never runs; its copies do.</summary>
        public static T MakeAsset<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component).gameObject;
            foreach (GameObject g in Subtree(go))
            {
                g.isAsset = true;
                scene.Remove(g);
            }
            go.transform.SetParent(null, false);
            return obj;
        }

        /// <summary>Runs frames of dt seconds of real time until the given seconds have passed.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / dt));
            for (int i = 0; i < frames; i++) Step(dt);
        }

        /// <summary>One frame of dt seconds of real time.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.BeginFrame(dt);
            Input.BeginFrame();
            StartPass();
            float frameDelta = Time.deltaTime;
            fixedAccumulator += frameDelta;
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Guard(() => Physics.Step(Time.fixedDeltaTime));
            }
            Time.deltaTime = frameDelta;
            StartPass();
            CallAll("Update");
            RunCoroutines();
            CallAll("LateUpdate");
            EndFrame();
        }

        // ---- bookkeeping called by the core ----
        internal static void Register(GameObject go)
        {
            go.sceneOrder = ++order;
            scene.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in scene.ToArray())
                if (!go.destroyed) yield return go;
        }

        internal static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform c in root.transform.children.ToArray())
                foreach (GameObject g in Subtree(c.gameObject)) yield return g;
        }

        internal static void ComponentAdded(Component c)
        {
            if (loading > 0 || c.gameObject.isAsset || !c.gameObject.activeInHierarchy) return;
            WakeComponent(c);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (loading > 0 || go.isAsset) return;
            if (nowActive) Wake(go);
            else Sleep(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (loading > 0 || b.gameObject == null || !b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !b.enabledCalled)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
            else if (!b.enabled && b.enabledCalled)
            {
                b.enabledCalled = false;
                Call(b, "OnDisable");
            }
        }

        // Awake and OnEnable for every component of an object and its active children.
        internal static void Wake(GameObject go)
        {
            if (!go.activeSelf || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) WakeComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        static void WakeComponent(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.enabledCalled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
        }

        static void Sleep(GameObject go, bool root = true)
        {
            if (!root && !go.activeSelf) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour m) m.StopAllCoroutines();
                if (c is Behaviour b && b.enabledCalled)
                {
                    b.enabledCalled = false;
                    Call(b, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Sleep(child.gameObject, false);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Sleep(go);
                foreach (GameObject g in Subtree(go))
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c.awoken) Call(c, "OnDestroy");
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                    scene.Remove(g);
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole GameObject in this stub, while Unity
                // refuses to destroy a Transform and logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour m) m.StopAllCoroutines();
                if (c is Behaviour b && b.enabledCalled)
                {
                    b.enabledCalled = false;
                    Call(b, "OnDisable");
                }
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- the frame ----
        static IEnumerable<Behaviour> Running()
        {
            foreach (GameObject go in scene.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy) yield return b;
            }
        }

        static void StartPass()
        {
            foreach (Behaviour b in Running())
            {
                if (b.started) continue;
                b.started = true;
                object r = Call(b, "Start");
                if (r is System.Collections.IEnumerator e && b is MonoBehaviour m) Guard(() => m.StartCoroutine(e));
            }
        }

        static void CallAll(string method)
        {
            foreach (Behaviour b in Running())
                if (b.started) Call(b, method);
        }

        static void RunCoroutines()
        {
            foreach (GameObject go in scene.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour m) || c.destroyed) continue;
                    foreach (Coroutine co in m.coroutines.ToArray())
                    {
                        if (co.finished || co.lastFrame == Time.frameCount || !co.Ready()) continue;
                        if (!go.activeInHierarchy) break;
                        Guard(co.Step, co.Stop);
                    }
                }
            }
        }

        static void EndFrame()
        {
            foreach (var d in pendingDestroy.ToArray())
            {
                if (d.Value > Time.time) continue;
                pendingDestroy.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingScene >= 0) LoadNow(pendingScene);
        }

        internal static object Call(Component target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name, arg != null);
            if (m == null) return null;
            object result = null;
            Guard(() => result = m.Invoke(target, arg != null ? new[] { arg } : null));
            return result;
        }

        static MethodInfo Find(Type type, string name, bool withArgument)
        {
            string key = type.FullName + ":" + name + withArgument;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == (withArgument ? 1 : 0)) { found = m; break; }
            methods[key] = found;
            return found;
        }

        internal static void Guard(Action a, Action onError = null)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Errors.Add(e);
                Debug.LogException(e);
                if (onError != null) onError();
            }
        }
    }
}
