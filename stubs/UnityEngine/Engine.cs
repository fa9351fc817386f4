// Stand-in for the Unity engine: the player loop. It holds the level's objects, the prefabs and levels that
// the program registers, calls the scripts' messages frame by frame, and reads the device lines.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        private class PendingInvoke
        {
            public MonoBehaviour m_target;
            public string m_method;
            public float m_due;
            public float m_repeat;
        }

        private static List<GameObject> m_objects = new List<GameObject>();
        private static Dictionary<string, Func<GameObject>> m_prefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static Dictionary<string, GameObject> m_prefabs = new Dictionary<string, GameObject>();
        private static Dictionary<int, Action> m_levels = new Dictionary<int, Action>();
        private static Dictionary<string, MethodInfo> m_methods = new Dictionary<string, MethodInfo>();
        private static List<PendingInvoke> m_invokes = new List<PendingInvoke>();
        private static List<KeyValuePair<Object, float>> m_destroys = new List<KeyValuePair<Object, float>>();
        private static List<GameObject> m_awaitingAwake = new List<GameObject>();
        private static int m_deferAwake;
        private static bool m_buildingAsset;
        private static int m_pendingLevel = -1;
        private static float m_fixedTimeLeft;
        private static bool m_quit;
        private static TextWriter m_screen = Console.Out;

        public static int LoadedLevel { get; private set; }

        public static bool QuitRequested
        {
            get { return m_quit; }
        }

        // Where `show` prints the screen; standard output unless a test points it elsewhere.
        public static TextWriter ScreenOutput
        {
            get { return m_screen; }
            set { m_screen = value; }
        }

        internal static GameObject[] SceneObjects
        {
            get
            {
                lock (m_objects)
                {
                    return m_objects.ToArray();
                }
            }
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            m_prefabBuilders[path] = build;
        }

        public static void RegisterLevel(int level, Action build)
        {
            m_levels[level] = build;
        }

        internal static Object LoadPrefab(string path)
        {
            GameObject prefab;
            if (!m_prefabs.TryGetValue(path, out prefab))
            {
                Func<GameObject> build;
                if (!m_prefabBuilders.TryGetValue(path, out build))
                {
                    return null;
                }
                bool wasBuildingAsset = m_buildingAsset;
                m_buildingAsset = true;
                try
                {
                    prefab = build();
                }
                finally
                {
                    m_buildingAsset = wasBuildingAsset;
                }
                m_prefabs[path] = prefab;
            }
            return prefab;
        }

        internal static void Register(GameObject gameObject)
        {
            if (m_buildingAsset)
            {
                gameObject.m_isAsset = true;
                return;
            }
            lock (m_objects)
            {
                m_objects.Add(gameObject);
            }
        }

        // Runs the builder with Awake held back, then awakes all that it made, as a level load or Instantiate does.
        internal static T DeferAwake<T>(Func<T> build)
        {
            ++m_deferAwake;
            try
            {
                return build();
            }
            finally
            {
                if (--m_deferAwake == 0)
                {
                    GameObject[] waiting = m_awaitingAwake.ToArray();
                    m_awaitingAwake.Clear();
                    foreach (GameObject gameObject in waiting)
                    {
                        Awaken(gameObject);
                    }
                }
            }
        }

        internal static void Awaken(GameObject gameObject)
        {
            if (gameObject.m_isAsset)
            {
                return;
            }
            if (m_deferAwake > 0)
            {
                if (!m_awaitingAwake.Contains(gameObject))
                {
                    m_awaitingAwake.Add(gameObject);
                }
                return;
            }
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in gameObject.m_components.ToArray())
            {
                if (component.m_awoken || component.m_destroyed)
                {
                    continue;
                }
                component.m_awoken = true;
                if (component is MonoBehaviour)
                {
                    Call(component, "Awake", null);
                    if (((Behaviour)component).enabled && gameObject.activeInHierarchy)
                    {
                        Call(component, "OnEnable", null);
                    }
                }
                else
                {
                    Call(component, "Awake", null);
                }
            }
            foreach (Transform child in gameObject.transform.m_children.ToArray())
            {
                Awaken(child.gameObject);
            }
        }

        internal static void OnActiveChanged(GameObject gameObject, bool active)
        {
            if (gameObject.m_isAsset)
            {
                return;
            }
            if (!active)
            {
                foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    if (behaviour.m_awoken && behaviour.enabled)
                    {
                        Call(behaviour, "OnDisable", null);
                    }
                }
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(false))
            {
                if (behaviour.m_awoken && behaviour.enabled)
                {
                    Call(behaviour, "OnEnable", null);
                }
            }
            Awaken(gameObject);
        }

        private static MethodInfo findMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo method;
            lock (m_methods)
            {
                if (!m_methods.TryGetValue(key, out method))
                {
                    for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                    }
                    m_methods[key] = method;
                }
            }
            return method;
        }

        // Calls a script's message by name where it has one; an exception is logged and the frame goes on.
        internal static void Call(Component component, string name, object argument)
        {
            MethodInfo method = findMethod(component.GetType(), name);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            m_invokes.Add(new PendingInvoke { m_target = target, m_method = method, m_due = Time.time + time, m_repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            m_invokes.RemoveAll(i => i.m_target == (object)target && (method == null || i.m_method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return m_invokes.Any(i => i.m_target == (object)target && i.m_method == method);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            m_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            GameObject gameObject = obj as GameObject;
            if (gameObject == null)
            {
                Component component = (Component)obj;
                if (component is Transform)
                {
                    // Destroying a Transform is silently ignored in this stub; Unity also refuses
                    // it, but logs an error saying so.
                    return;
                }
                if (component.m_awoken && component is MonoBehaviour && ((Behaviour)component).isActiveAndEnabled)
                {
                    Call(component, "OnDisable", null);
                }
                if (component.m_awoken)
                {
                    Call(component, "OnDestroy", null);
                }
                component.m_destroyed = true;
                component.gameObject.m_components.Remove(component);
                return;
            }
            foreach (Transform child in gameObject.transform.m_children.ToArray())
            {
                DestroyNow(child.gameObject);
            }
            bool active = gameObject.activeInHierarchy;
            foreach (Component component in gameObject.m_components.ToArray())
            {
                if (component is MonoBehaviour && component.m_awoken)
                {
                    if (active && ((Behaviour)component).enabled)
                    {
                        Call(component, "OnDisable", null);
                    }
                    Call(component, "OnDestroy", null);
                }
                component.m_destroyed = true;
            }
            if (gameObject.transform.parent != null)
            {
                gameObject.transform.parent.m_children.Remove(gameObject.transform);
            }
            gameObject.m_destroyed = true;
            lock (m_objects)
            {
                m_objects.Remove(gameObject);
            }
            m_invokes.RemoveAll(i => i.m_target.m_destroyed);
        }

        internal static void RequestLevel(int level)
        {
            m_pendingLevel = level;
        }

        internal static void RequestQuit()
        {
            m_quit = true;
        }

        // Opens a level now: every object of the level before goes, unless it is kept on load.
        public static void LoadLevel(int level)
        {
            Action build;
            if (!m_levels.TryGetValue(level, out build))
            {
                Debug.LogError("Level " + level + " is not registered.");
                return;
            }
            // What the level's OnDestroy messages make goes too.
            GameObject[] leaving;
            while ((leaving = SceneObjects.Where(g => g.transform.parent == null && !g.m_keepOnLoad).ToArray()).Length > 0)
            {
                foreach (GameObject gameObject in leaving)
                {
                    DestroyNow(gameObject);
                }
            }
            m_destroys.Clear();
            LoadedLevel = level;
            DeferAwake(() => { build(); return 0; });
        }

        private static MonoBehaviour[] activeBehaviours()
        {
            var found = new List<MonoBehaviour>();
            foreach (GameObject gameObject in SceneObjects)
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in gameObject.m_components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null && behaviour.enabled && behaviour.m_awoken)
                    {
                        found.Add(behaviour);
                    }
                }
            }
            return found.ToArray();
        }

        private static void callAll(string name, bool startFirst)
        {
            foreach (MonoBehaviour behaviour in activeBehaviours())
            {
                if (behaviour.m_destroyed || !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                if (!behaviour.m_started)
                {
                    if (!startFirst)
                    {
                        continue;
                    }
                    behaviour.m_started = true;
                    Call(behaviour, "Start", null);
                }
                if (name != null)
                {
                    Call(behaviour, name, null);
                }
            }
        }

        // One frame of the loop, dt seconds long.
        public static void Step(float dt)
        {
            // Unity caps deltaTime at Time.maximumDeltaTime, but this stub takes dt as given, so
            // one long step runs every fixed step that fits. For example, a dt of 1 with a fixed
            // step of 0.25 and no remainder runs four FixedUpdates. Run keeps dt at 0.1 or less.
            Time.m_deltaTime = dt;
            Time.m_time += dt;
            Time.m_frameCount++;
            callAll(null, true);
            m_fixedTimeLeft += dt;
            while (m_fixedTimeLeft >= Time.fixedDeltaTime)
            {
                m_fixedTimeLeft -= Time.fixedDeltaTime;
                Time.m_inFixedStep = true;
                callAll("FixedUpdate", false);
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.m_inFixedStep = false;
            }
            callAll("Update", true);
            foreach (PendingInvoke invoke in m_invokes.Where(i => i.m_due <= Time.time).ToArray())
            {
                if (invoke.m_repeat > 0)
                {
                    invoke.m_due += invoke.m_repeat;
                }
                else
                {
                    m_invokes.Remove(invoke);
                }
                if (!invoke.m_target.m_destroyed)
                {
                    Call(invoke.m_target, invoke.m_method, null);
                }
            }
            foreach (Animator animator in Object.FindObjectsOfType<Animator>())
            {
                animator.Advance(dt);
            }
            callAll("LateUpdate", false);
            // OnGUI is called once per frame here; Unity calls it once for each GUI event, so
            // often several times a frame.
            callAll("OnGUI", false);
            Input.EndFrame();
            foreach (var pair in m_destroys.Where(d => d.Value <= Time.time).ToArray())
            {
                m_destroys.Remove(pair);
                DestroyNow(pair.Key);
            }
            if (m_pendingLevel >= 0)
            {
                int level = m_pendingLevel;
                m_pendingLevel = -1;
                LoadLevel(level);
                // The new level starts before the screen is next looked at.
                callAll(null, true);
            }
        }

        // The console program: opens the level, then runs frames in real time, one device line after each frame.
        public static void Run(int level)
        {
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();
            LoadLevel(level);
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            double readAt = 0;
            while (!m_quit)
            {
                double now = clock.Elapsed.TotalSeconds;
                Step((float)Math.Min(now - last, 0.1));
                last = now;
                if (now >= readAt)
                {
                    string line;
                    if (lines.TryTake(out line))
                    {
                        readAt = now + Device(line);
                    }
                    else if (lines.IsCompleted)
                    {
                        m_quit = true;
                    }
                }
                double sleep = 1.0 / 60 - (clock.Elapsed.TotalSeconds - now);
                if (sleep > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(sleep));
                }
            }
        }

        // One device line; returns how many seconds to wait before the next is read.
        public static float Device(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return 0f;
            }
            string rest = line.Trim().Length > words[0].Length ? line.Trim().Substring(words[0].Length).Trim() : "";
            try
            {
                switch (words[0])
                {
                    case "key":
                        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                        break;
                    case "axis":
                        int split = rest.LastIndexOf(' ');
                        Input.SetAxis(rest.Substring(0, split), parse(rest.Substring(split + 1)));
                        break;
                    case "mouse":
                        Input.mousePosition = new Vector3(parse(words[1]), parse(words[2].Split(' ')[0]), 0);
                        break;
                    case "mousebutton":
                        Input.SetMouseButton(int.Parse(words[1]), words[2].Trim() == "1");
                        break;
                    case "click":
                        // A click here calls onClick directly if the Button is interactable. In
                        // Unity a click arrives through the EventSystem as pointer events, so the
                        // pointer's position and whatever lies over the button also count.
                        Button button = find<Button>(rest);
                        if (button.interactable)
                        {
                            button.onClick.Invoke();
                        }
                        break;
                    case "type":
                        InputField field = find<InputField>(words[1]);
                        string text = words.Length > 2 ? words[2] : "";
                        if (field.interactable)
                        {
                            if (field.text == text)
                            {
                                field.onValueChanged.Invoke(text);
                            }
                            field.text = text;
                            field.onEndEdit.Invoke(text);
                        }
                        break;
                    case "set":
                        GameObject target = GameObject.Find(words[1]);
                        Scrollbar scrollbar = target == null ? null : target.GetComponent<Scrollbar>();
                        if (scrollbar != null)
                        {
                            if (scrollbar.interactable)
                            {
                                scrollbar.value = parse(words[2]);
                                scrollbar.onValueChanged.Invoke(scrollbar.value);
                            }
                        }
                        else
                        {
                            Toggle toggle = find<Toggle>(words[1]);
                            if (toggle.interactable)
                            {
                                toggle.isOn = bool.Parse(words[2]);
                                toggle.onValueChanged.Invoke(toggle.isOn);
                            }
                        }
                        break;
                    case "show":
                        Show();
                        break;
                    case "wait":
                        return parse(words[1]);
                    case "quit":
                        Application.Quit();
                        break;
                    default:
                        Debug.LogError("Unknown device line: " + line);
                        break;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Device line '" + line + "' failed: " + e.Message);
            }
            return 0f;
        }

        private static float parse(string number)
        {
            return float.Parse(number, CultureInfo.InvariantCulture);
        }

        private static T find<T>(string name) where T : Component
        {
            GameObject gameObject = GameObject.Find(name);
            T component = gameObject == null ? null : gameObject.GetComponent<T>();
            if (component == null)
            {
                throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
            }
            return component;
        }

        // The screen: every active Text as `<object>: <text>`.
        public static void Show()
        {
            foreach (GameObject gameObject in SceneObjects)
            {
                Text text = gameObject.GetComponent<Text>();
                if (text != null && text.isActiveAndEnabled)
                {
                    m_screen.WriteLine(gameObject.name + ": " + (text.text ?? "").Replace("\n", "\\n"));
                }
            }
            m_screen.WriteLine("--");
            m_screen.Flush();
        }
    }
}
