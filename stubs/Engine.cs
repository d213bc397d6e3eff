// Stand-in for the Unity engine's player loop, scene loading and services (time, saved data, log, screen, URLs).
// EngineHost is the host's side: the frame loop and the scene list (what Build Settings and the scene files hold).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Call
        {
            public MonoBehaviour owner;
            public string name;
            public double due;
            public float rate;
            public int frame;
            public IEnumerator routine;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> created = new List<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Call> invokes = new List<Call>();
        internal static List<Call> routines = new List<Call>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static int building;
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string name, Action build)>();

        /// <summary>Lists a scene under its build index and name, with the code that builds its objects.</summary>
        public static void AddScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = (name, build);
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, due invokes, coroutines, OnGUI, destroys, then scene switches.</summary>
        public static void Frame(float seconds = 0.02f)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.frameCount++;
            each("Start");
            each("FixedUpdate");
            each("Update");
            for (Call call = nextInvoke(); call != null; call = nextInvoke())
            {
                call.due += call.rate;
                if (call.rate <= 0f)
                {
                    invokes.Remove(call);
                }
                call.owner.send(call.name);
            }
            foreach (Call call in routines.ToArray())
            {
                if (routines.Contains(call) && call.frame < Time.frameCount && call.due <= Time.now + 1e-5)
                {
                    routines.Remove(call);
                    step(call);
                }
            }
            each("OnGUI");
            flushDestroys();
            foreach (AsyncOperation load in loads.ToArray())
            {
                load.progress = 0.9f;
                if (load.allowSceneActivation)
                {
                    loads.Remove(load);
                    loadScene(load.buildIndex, null, false);
                    load.progress = 1f;
                    load.isDone = true;
                }
            }
        }

        /// <summary>Runs frames of 0.02 s for the given unscaled time.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / 0.02f); i > 0; i--)
            {
                Frame();
            }
        }

        /// <summary>Destroys every object, kept ones too, and clears saved data, time and the scene list.</summary>
        public static void Reset()
        {
            destroyRoots(go => true);
            toDestroy.Clear();
            invokes.Clear();
            routines.Clear();
            loads.Clear();
            created.Clear();
            scenes.Clear();
            building = 0;
            PlayerPrefs.DeleteAll();
            Time.now = 0;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            AudioListener.volume = 1f;
            Application.openedURLs.Clear();
        }

        static void each(string message)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component component in go.components.ToArray())
                {
                    if (component is MonoBehaviour script && script.running && (message == "Start") != script.started)
                    {
                        script.started = true;
                        script.send(message);
                    }
                }
            }
        }

        static Call nextInvoke()
        {
            Call next = null;
            foreach (Call call in invokes)
            {
                if (call.due <= Time.now + 1e-5 && (next == null || call.due < next.due))
                {
                    next = call;
                }
            }
            return next;
        }

        /// <summary>Runs a coroutine to its next yield and keeps it, with what it waits for, while its object is active.</summary>
        internal static void step(Call call)
        {
            if (call.owner.destroyed || !call.owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + call.owner.gameObject.name + "' is inactive!");
                return;
            }
            if (call.routine.MoveNext() && !call.owner.destroyed && call.owner.gameObject.activeInHierarchy)
            {
                call.frame = Time.frameCount;
                call.due = Time.now + ((call.routine.Current as WaitForSeconds)?.seconds ?? 0f);
                routines.Add(call);
            }
        }

        internal static void hierarchyChanged(GameObject go, bool wasActive)
        {
            if (building == 0 && wasActive != go.activeInHierarchy)
            {
                activate(go, !wasActive);
            }
        }

        static void activate(GameObject go, bool on)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour script)
                {
                    if (on)
                    {
                        script.wake();
                    }
                    else if (script.awoken && script.enabled)
                    {
                        script.send("OnDisable");
                    }
                }
            }
            if (!on)
            {
                routines.RemoveAll(call => call.owner.gameObject == go);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    activate(child.gameObject, on);
                }
            }
        }

        /// <summary>Wakes the objects built since building began, once the whole scene is built and wired.</summary>
        internal static void finishBuilding()
        {
            if (--building > 0)
            {
                return;
            }
            GameObject[] fresh = created.ToArray();
            created.Clear();
            foreach (GameObject go in fresh)
            {
                foreach (Component component in go.components.ToArray())
                {
                    if (component is MonoBehaviour script && !script.awoken && go.activeInHierarchy)
                    {
                        script.wake();
                    }
                }
            }
        }

        internal static bool listed(int buildIndex)
        {
            return scenes.ContainsKey(buildIndex);
        }

        internal static void loadScene(int buildIndex, string name, bool additive)
        {
            foreach (KeyValuePair<int, (string name, Action build)> scene in scenes)
            {
                if (scene.Key == buildIndex || scene.Value.name == name)
                {
                    if (!additive)
                    {
                        destroyRoots(go => !go.kept);
                    }
                    building++;
                    scene.Value.build();
                    finishBuilding();
                    flushDestroys();
                    return;
                }
            }
            Debug.Log("Scene '" + (name ?? buildIndex.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
        }

        static void destroyRoots(Predicate<GameObject> which)
        {
            foreach (GameObject go in objects.FindAll(go => go.transform.parent == null && which(go)))
            {
                destroyNow(go);
            }
        }

        static void flushDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object obj in list)
                {
                    destroyNow(obj);
                }
            }
        }

        static void destroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    destroyNow(child.gameObject);
                }
                foreach (Component component in go.components)
                {
                    destroyComponent(component);
                }
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else
            {
                destroyComponent((Component)obj);
                ((Component)obj).gameObject.components.Remove((Component)obj);
            }
        }

        static void destroyComponent(Component component)
        {
            if (component is MonoBehaviour script)
            {
                if (script.running)
                {
                    script.send("OnDisable");
                }
                if (script.awoken)
                {
                    script.send("OnDestroy");
                }
                invokes.RemoveAll(call => call.owner == script);
                routines.RemoveAll(call => call.owner == script);
            }
            component.destroyed = true;
        }
    }

    public static class Time
    {
        internal static double now;
        internal static int frameCount;
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int buildIndex;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }

    namespace SceneManagement
    {
        public static class SceneManager
        {
            /// <summary>Loads in the background: progress stops at 0.9 until allowSceneActivation lets the scene switch.</summary>
            public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
            {
                if (!EngineHost.listed(sceneBuildIndex))
                {
                    EngineHost.loadScene(sceneBuildIndex, null, false);
                    return null;
                }
                AsyncOperation load = new AsyncOperation { buildIndex = sceneBuildIndex };
                EngineHost.loads.Add(load);
                return load;
            }
        }
    }

    public static class Application
    {
        public static readonly List<string> openedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
        }

        public static void LoadLevel(int index)
        {
            EngineHost.loadScene(index, null, false);
        }

        public static void LoadLevelAdditive(string name)
        {
            EngineHost.loadScene(-1, name, true);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        /// <summary>Writes to standard error, so a host's own report stays readable.</summary>
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public static class GUI
    {
        /// <summary>Nothing is rendered: the texture's pixels hold what would be drawn.</summary>
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }
}
