// Stand-in for Unity's player loop: the host's handle on scenes, frames, keys and the lifecycle messages sent by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        private static readonly Dictionary<string, (int Index, Action Build)> _scenes = new Dictionary<string, (int, Action)>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> _methods = new Dictionary<(Type, string), MethodInfo[]>();
        private static readonly List<GameObject> _all = new List<GameObject>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static GameObject _prefabHolder;
        private static string _pendingScene;
        private static long _serial;
        private static int _sceneHandle;
        private static bool _building;

        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        internal static readonly HashSet<string> Buttons = new HashSet<string>();
        internal static double Now;
        internal static int Frame;
        internal static int Depth;
        internal static Scene ActiveScene = Scene.None;

        /// <summary>
        /// Each Step advances Now by this fixed amount, whatever time really passed; Unity's frame
        /// time varies with how long each frame took.
        /// </summary>
        public static float DeltaTime { get; set; } = 1f / 30f;

        public static bool QuitRequested { get; internal set; }

        public static IEnumerable<GameObject> Objects
        {
            get { return _all.Where(go => !ReferenceEquals(go.transform.root.gameObject, _prefabHolder)).ToList(); }
        }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            _scenes[name] = (buildIndex, build);
        }

        internal static bool TryGetScene(int buildIndex, out string name)
        {
            name = _scenes.Where(s => s.Value.Index == buildIndex).Select(s => s.Key).FirstOrDefault();
            return name != null;
        }

        internal static void RequestLoad(string name)
        {
            if (_scenes.ContainsKey(name)) _pendingScene = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
        }

        public static void Start(string sceneName)
        {
            if (!_scenes.ContainsKey(sceneName)) throw new ArgumentException("No scene registered as " + sceneName);
            _pendingScene = sceneName;
            EndOfFrame();
        }

        public static void Step()
        {
            Frame++;
            List<MonoBehaviour> pending;
            while ((pending = Behaviours.Where(b => b.Live && !b.Started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in pending)
                {
                    if (!b.Live || b.Started) continue;
                    b.Started = true;
                    Send(b, "Start");
                }
            }
            // No FixedUpdate is sent in a step; Unity's loop also calls FixedUpdate on its own
            // fixed timestep.
            foreach (MonoBehaviour b in Behaviours.ToList())
            {
                if (b.Live && b.Started) Send(b, "Update");
            }
            foreach (Coroutine c in Coroutines.ToList()) c.Resume();
            foreach (MonoBehaviour b in Behaviours.ToList())
            {
                if (b.Live && b.Started) Send(b, "LateUpdate");
            }
            EndOfFrame();
            Now += DeltaTime;
            Keys.Clear();
            Buttons.Clear();
        }

        public static void PressKey(string name)
        {
            KeyCode key;
            if (Enum.TryParse(name, true, out key)) Keys.Add(key);
            Buttons.Add(name);
        }

        public static GameObject MakePrefab(GameObject go)
        {
            if (_prefabHolder == null)
            {
                _prefabHolder = new GameObject("Prefabs");
                _prefabHolder.SetActive(false);
                _prefabHolder.KeepOnLoad = true;
            }
            // Prefabs become children of an inactive holder that survives scene loads and is left
            // out of Objects, so their scripts get no Awake; in Unity a prefab is an asset that
            // belongs to no scene.
            go.transform.SetParent(_prefabHolder.transform, false);
            return go;
        }

        /// Unity's quit: OnApplicationQuit to the live behaviours, then the open scene closes and the kept objects go after it.
        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours.Where(b => b.Live).ToList()) Send(b, "OnApplicationQuit");
            foreach (GameObject go in _all.Where(go => go.transform.parent == null).OrderBy(go => go.KeepOnLoad).ToList()) DestroyNow(go);
        }

        public static void Reset()
        {
            foreach (GameObject go in _all.Where(go => go.transform.parent == null).ToList()) DestroyNow(go);
            _toDestroy.Clear();
            Coroutines.Clear();
            _prefabHolder = null;
            _pendingScene = null;
            ActiveScene = Scene.None;
            Now = 0;
            Frame = 0;
            Keys.Clear();
            Buttons.Clear();
            QuitRequested = false;
        }

        internal static long Register(GameObject go)
        {
            _all.Add(go);
            return ++_serial;
        }

        internal static void QueueDestroy(Object obj)
        {
            _toDestroy.Add(obj);
        }

        private static void EndOfFrame()
        {
            DestroyQueued();
            if (_pendingScene == null) return;
            LoadPending();
            DestroyQueued();
        }

        private static void DestroyQueued()
        {
            while (_toDestroy.Count > 0)
            {
                Object obj = _toDestroy[0];
                _toDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        private static void LoadPending()
        {
            string name = _pendingScene;
            _pendingScene = null;
            foreach (GameObject go in _all.Where(go => go.transform.parent == null && !go.KeepOnLoad).ToList()) DestroyNow(go);
            int index = _scenes[name].Index;
            ActiveScene = new Scene(name, index, ++_sceneHandle);
            long before = _serial;
            _building = true;
            try
            {
                _scenes[name].Build();
            }
            finally
            {
                _building = false;
            }
            List<GameObject> built = _all.Where(go => go.Serial > before).ToList();
            foreach (GameObject go in built)
            {
                foreach (MonoBehaviour b in go.Components.OfType<MonoBehaviour>().Where(b => b.GetType().Assembly != typeof(Host).Assembly)) Cloner.FillUnset(b, 0);
            }
            foreach (GameObject go in built)
            {
                foreach (MonoBehaviour b in go.Components.OfType<MonoBehaviour>().ToList()) Refresh(b);
            }
            foreach (MonoBehaviour b in Behaviours.ToList())
            {
                if (!b.Destroyed && b.gameObject.activeInHierarchy) Send(b, "OnLevelWasLoaded", index);
            }
        }

        /// Sends Awake / OnEnable / OnDisable as the behaviour's activity now asks.
        internal static void Refresh(MonoBehaviour b)
        {
            if (_building || b.Destroyed || b.Dying) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.Awoken)
            {
                b.Awoken = true;
                Send(b, "Awake");
                active = b.gameObject.activeInHierarchy;
            }
            if (!active) b.StopAllCoroutines();
            bool live = b.Awoken && active && b.enabled;
            if (live == b.Live) return;
            b.Live = live;
            Send(b, live ? "OnEnable" : "OnDisable");
        }

        internal static void Refresh(GameObject go)
        {
            if (_building) return;
            foreach (GameObject g in go.Tree())
            {
                foreach (MonoBehaviour b in g.Components.OfType<MonoBehaviour>().ToList()) Refresh(b);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.Destroyed) return;
            var go = obj as GameObject;
            var component = obj as Component;
            // Asking to destroy a Transform does nothing here; Unity refuses too but logs an error
            // saying to destroy the game object instead.
            if (component is Transform) return;
            List<GameObject> tree = go != null ? go.Tree() : new List<GameObject>();
            List<Component> components = component != null ? new List<Component> { component } : tree.SelectMany(g => g.Components).ToList();
            List<MonoBehaviour> behaviours = components.OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours) b.Dying = true;
            foreach (MonoBehaviour b in behaviours.Where(b => b.Live))
            {
                b.Live = false;
                Send(b, "OnDisable");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.Awoken)) Send(b, "OnDestroy");
            foreach (MonoBehaviour b in behaviours) b.StopAllCoroutines();
            foreach (Component c in components)
            {
                c.Destroyed = true;
                c.gameObject.Components.RemoveAll(x => ReferenceEquals(x, c));
            }
            Behaviours.RemoveAll(b => b.Destroyed);
            if (go != null)
            {
                go.transform.parent?.Children.RemoveAll(t => ReferenceEquals(t, go.transform));
                foreach (GameObject g in tree) g.Destroyed = true;
                _all.RemoveAll(g => g.Destroyed);
            }
            obj.Destroyed = true;
        }

        /// Calls the behaviour's method `name` (private ones too): with `arg` if it takes one, else without. Exceptions are logged.
        internal static bool Send(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo method = null, fallback = null;
            foreach (MethodInfo m in Methods(b.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                bool takesArg = ps.Length == 1;
                if (arg != null ? takesArg && ps[0].ParameterType.IsInstanceOfType(arg) : !takesArg)
                {
                    method = m;
                    break;
                }
                if (fallback == null && (arg != null ? !takesArg : !ps[0].ParameterType.IsValueType)) fallback = m;
            }
            method = method ?? fallback;
            if (method == null) return false;
            Depth++;
            try
            {
                // The method's return value is dropped, so a Start or other message written as an
                // IEnumerator only builds its iterator and runs none of its body; Unity runs an
                // IEnumerator Start as a coroutine.
                method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 1 ? new[] { arg } : null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Depth--;
            }
            return true;
        }

        private static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (_methods.TryGetValue((type, name), out found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
                        && !list.Any(seen => seen.GetBaseDefinition() == m.GetBaseDefinition())));
            }
            found = list.ToArray();
            _methods[(type, name)] = found;
            return found;
        }
    }
}
