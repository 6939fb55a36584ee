// A plain stand-in for the Unity engine: the frame loop, scenes, time, input, PlayerPrefs and the application.
// Engine is not Unity's: it is what the start and the tests use to drive the stand-in.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameTime = 1 / 60f;
        public static bool hasQuit;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static float gameTime;
        internal static string sceneToLoad;
        static GameObject clicked;
        static readonly List<(GameObject gameObject, float time)> timedDestroys = new List<(GameObject, float)>();
        static readonly List<GameObject> destroys = new List<GameObject>();
        static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();

        // The objects of the scene, prefabs left out.
        public static IReadOnlyList<GameObject> Objects => objects;

        public static void AddScene(string name, System.Action build)
        {
            scenes[name] = build;
        }

        // Takes a built object (and its children) out of the scene: it becomes a prefab that only Instantiate copies.
        public static GameObject Asset(GameObject prefab)
        {
            foreach (var transform in prefab.GetComponentsInChildren<Transform>())
            {
                objects.Remove(transform.gameObject);
            }
            return prefab;
        }

        // Clicks the active button of that name during the next frame, after the scripts' updates: its onClick if it
        // is interactable, and the object's pointer click handlers. False when no such button is shown.
        public static bool Click(string name)
        {
            clicked = objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy && go.GetComponent<Button>() != null);
            if (clicked == null)
            {
                return false;
            }
            Frame();
            return true;
        }

        static void PointerClick()
        {
            GameObject target = clicked;
            clicked = null;
            if (target == null || !target.activeInHierarchy)
            {
                return;
            }
            Button button = target.GetComponent<Button>();
            if (button.interactable && button.onClick != null)
            {
                button.onClick();
            }
            foreach (var handler in target.components.OfType<IPointerClickHandler>().ToArray())
            {
                handler.OnPointerClick(new PointerEventData());
            }
        }

        public static void Frame()
        {
            // Every frame lasts exactly frameTime scaled by timeScale, whereas Unity's
            // Time.deltaTime measures the real time since the last frame.
            Time.deltaTime = frameTime * Time.timeScale;
            gameTime += Time.deltaTime;
            var behaviours = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.started && IsLive(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            // FixedUpdate and the physics step run once per frame with the frame's own delta,
            // while Unity runs them at Time.fixedDeltaTime, zero or several times a frame.
            if (Time.timeScale > 0)
            {
                foreach (var behaviour in behaviours)
                {
                    if (behaviour.started && IsLive(behaviour))
                    {
                        Send(behaviour, "FixedUpdate");
                    }
                }
                Physics2D.Step(Time.deltaTime);
            }
            foreach (var behaviour in behaviours)
            {
                if (behaviour.started && IsLive(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            PointerClick();
            foreach (var invoke in invokes.Where(i => i.time <= gameTime).ToList())
            {
                invokes.Remove(invoke);
                if (!invoke.behaviour.gameObject.destroyed)
                {
                    Send(invoke.behaviour, invoke.method);
                }
            }
            foreach (var timed in timedDestroys.Where(d => d.time <= gameTime).ToList())
            {
                timedDestroys.Remove(timed);
                destroys.Add(timed.gameObject);
            }
            while (destroys.Count > 0)
            {
                GameObject gameObject = destroys[0];
                destroys.RemoveAt(0);
                foreach (var transform in gameObject.GetComponentsInChildren<Transform>())
                {
                    DestroyNow(transform.gameObject);
                }
                gameObject.transform.parent = null;
            }
            if (sceneToLoad != null)
            {
                LoadScene();
            }
            Input.EndFrame();
        }

        static bool IsLive(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        internal static void Destroy(GameObject gameObject, float t)
        {
            if (t > 0)
            {
                timedDestroys.Add((gameObject, gameTime + t));
            }
            else
            {
                destroys.Add(gameObject);
            }
        }

        static void DestroyNow(GameObject gameObject)
        {
            if (gameObject.destroyed)
            {
                return;
            }
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>())
            {
                Send(behaviour, "OnDestroy");
            }
        }

        // Every object of the old scene goes, then the new one is built.
        static void LoadScene()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            var oldObjects = objects.ToList();
            invokes.Clear();
            Physics2D.contacts.Clear();
            foreach (var gameObject in oldObjects)
            {
                DestroyNow(gameObject);
            }
            objects.Clear();
            destroys.Clear();
            timedDestroys.Clear();
            scenes[name]();
        }

        internal static void Send(GameObject gameObject, string message, object argument)
        {
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                Send(behaviour, message, argument);
            }
        }

        static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();

        static void Send(MonoBehaviour behaviour, string message, object argument = null)
        {
            var key = (behaviour.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                method = methods[key] = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum KeyCode { None, A, D, S, W, Q, Escape, Return, Mouse0, Mouse1, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>
        /// Only "Horizontal" is checked by name; any other name reads the vertical keys, whereas
        /// Unity throws an ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal")
            {
                return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1 : 0);
            }
            return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1 : 0);
        }

        // Holds or releases a key; a key that goes down is down for the next frame only.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key))
            {
                down.Add(key);
            }
            if (!pressed)
            {
                held.Remove(key);
            }
        }

        internal static void EndFrame() => down.Clear();
    }

    // Kept in a file from one run of the program to the next; tests can point path elsewhere.
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(System.AppContext.BaseDirectory, "PlayerPrefs.txt");
        static string loadedPath;
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        static Dictionary<string, int> Values()
        {
            if (loadedPath != path)
            {
                loadedPath = path;
                values.Clear();
                if (File.Exists(path))
                {
                    foreach (var line in File.ReadAllLines(path))
                    {
                        var parts = line.Split('=');
                        values[parts[0]] = int.Parse(parts[1]);
                    }
                }
            }
            return values;
        }

        public static int GetInt(string key) => Values().TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            // Each SetInt rewrites the whole file at once, while Unity keeps changes in memory
            // until PlayerPrefs.Save or quitting.
            Save();
        }

        public static void DeleteAll()
        {
            Values().Clear();
            Save();
        }

        static void Save() => File.WriteAllLines(path, values.Select(pair => $"{pair.Key}={pair.Value}"));
    }

    public static class Application
    {
        /// <summary>
        /// Only sets a flag for the driver to read; Unity closes the player here and ignores the
        /// call in the editor.
        /// </summary>
        public static void Quit() => Engine.hasQuit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
