// Stand-in for the Unity engine: time, screen, application, resources and the log.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static float m_time;
        internal static float m_deltaTime;
        internal static int m_frameCount;
        internal static bool m_inFixedStep;
        private static System.Diagnostics.Stopwatch m_clock = System.Diagnostics.Stopwatch.StartNew();

        public static float time
        {
            get { return m_time; }
        }

        // Within FixedUpdate the frame's time step is the fixed step, as in Unity.
        public static float deltaTime
        {
            get { return m_inFixedStep ? fixedDeltaTime : m_deltaTime; }
        }

        public static float smoothDeltaTime
        {
            // Gives the plain step with no smoothing, unlike Unity, which averages recent frame
            // times.
            get { return deltaTime; }
        }

        public static float fixedDeltaTime
        {
            // Always 0.02 and cannot be assigned here, whereas in Unity 0.02 is only the default
            // and the property can be set.
            get { return 0.02f; }
        }

        public static int frameCount
        {
            get { return m_frameCount; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)m_clock.Elapsed.TotalSeconds; }
        }
    }

    // The screen has a fixed size.
    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }

    public static class Application
    {
        public static int loadedLevel
        {
            get { return Engine.LoadedLevel; }
        }

        // The level opens at the end of the frame.
        public static void LoadLevel(int index)
        {
            Engine.RequestLevel(index);
        }

        public static void Quit()
        {
            Engine.RequestQuit();
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.LoadPrefab(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Engine.LoadPrefab(path) as T;
        }
    }

    // Writes the log to standard error.
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }

        /// <summary>
        /// These draw nothing in this stub, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    // An orthographic camera: screen pixels map to world units through its position, rotation and size.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;

        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Rect pixelRect
        {
            get { return new Rect(0, 0, Screen.width, Screen.height); }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        private float unitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        /// <summary>
        /// The mapping is orthographic even when orthographic is false, whereas Unity uses a
        /// perspective projection for such a camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x - Screen.width / 2f) * unitsPerPixel, (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x / unitsPerPixel + Screen.width / 2f, local.y / unitsPerPixel + Screen.height / 2f, local.z);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // The scripts import this namespace; levels are opened through Application.LoadLevel.
    internal static class SceneManagementNamespace
    {
    }
}
