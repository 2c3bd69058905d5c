// Stand-in for the Unity player's side of a scene: its root objects and the frame loop that the
// engine runs. Not a Unity API: the console host (Example/) builds a scene, calls Load, then Frame
// for each frame with its frame time.
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static bool Loaded;
        internal static double Now;

        /// <summary>
        /// Empties the scene, the registered assets, the saved values and the clock, as a new start
        /// of the program would.
        /// </summary>
        public static void Reset()
        {
            Roots.Clear();
            Loaded = false;
            Now = 0;
            Time.timeScale = 1f;
            Resources.Assets.Clear();
            PlayerPrefs.Values.Clear();
            Input.HeldKeys.Clear();
            RenderSettings.skybox = null;
        }

        /// <summary>
        /// The scene is loaded: every behaviour of an active object gets its Awake.
        /// </summary>
        public static void Load()
        {
            Loaded = true;
            foreach (GameObject root in Roots.ToArray())
                root.Awaken();
        }

        /// <summary>
        /// One frame over the behaviours active at its start: Start once before a behaviour's first
        /// Update, then Update, the coroutines and LateUpdate.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Now += deltaTime;

            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject root in Roots.ToArray())
                root.Collect(behaviours);

            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.Started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Started = true;
                    Call(behaviour, "Start");
                }
            }
            Each(behaviours, behaviour => Call(behaviour, "Update"));
            Each(behaviours, behaviour => behaviour.StepRoutines());
            Each(behaviours, behaviour => Call(behaviour, "LateUpdate"));
        }

        private static void Each(List<MonoBehaviour> behaviours, Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.Started && behaviour.gameObject.activeInHierarchy)
                    action(behaviour);
            }
        }

        /// <summary>
        /// Calls a behaviour's message method if it has one. As in the engine, an exception is
        /// printed and the frame goes on.
        /// </summary>
        internal static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (info == null)
                return;
            try
            {
                info.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }
    }
}
