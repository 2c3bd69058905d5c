// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour). It is not the engine: only the members the game's scripts call, so that they
// run under the console host in Example/. Engine.cs holds the scene and the frame loop.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static implicit operator bool(Object obj)
        {
            // Only null is false in this stub; in Unity a destroyed object also tests false.
            return obj != null;
        }

        /// <summary>
        /// Copies the original's whole GameObject, children and components with their serialized
        /// fields, into the scene and returns the copy's matching component.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = source.CloneTree();
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Awaken();

            if (original is GameObject)
                return copy as T;
            return copy.Components.Find(c => c.GetType() == original.GetType()) as T;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool Active = true;

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return Active; } }

        /// <summary>
        /// Active itself and all its parents, and in the scene (a registered asset is not).
        /// </summary>
        public bool activeInHierarchy
        {
            get
            {
                if (!Active)
                    return false;
                return transform.Parent == null ? Engine.Roots.Contains(this) : transform.Parent.gameObject.activeInHierarchy;
            }
        }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform(this);
            Engine.Roots.Add(this);
        }

        /// <summary>
        /// A name is matched whole here, while Unity reads a name with a slash as a path through
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in Engine.Roots)
            {
                GameObject found = root.FindActive(name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private GameObject FindActive(string objName)
        {
            if (!Active)
                return null;
            if (name == objName)
                return this;
            foreach (Transform child in transform.Children)
            {
                GameObject found = child.gameObject.FindActive(objName);
                if (found != null)
                    return found;
            }
            return null;
        }

        public void SetActive(bool value)
        {
            // Only Awake is sent here; Unity also calls OnEnable and OnDisable on the behaviours
            // as the object turns on and off.
            Active = value;
            if (value)
                Awaken();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            Components.Add(component);
            Awaken();
            return component;
        }

        public T GetComponent<T>()
        {
            // The Transform is not in Components, so GetComponent<Transform>() gives null in this
            // stub, unlike Unity, which returns the object's transform.
            foreach (Component component in Components)
            {
                if (component is T found)
                    return found;
            }
            return default(T);
        }

        /// <summary>
        /// This object first, then its active children depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in transform.Children)
            {
                if (!child.gameObject.activeSelf)
                    continue;
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        /// <summary>
        /// Awake, once for each behaviour, when its object is live in a loaded scene.
        /// </summary>
        internal void Awaken()
        {
            if (!Engine.Loaded || !activeInHierarchy)
                return;
            foreach (Component component in Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.Awoken)
                {
                    behaviour.Awoken = true;
                    Engine.Call(behaviour, "Awake");
                }
            }
            foreach (Transform child in transform.Children.ToArray())
                child.gameObject.Awaken();
        }

        internal void Collect(List<MonoBehaviour> behaviours)
        {
            if (!Active)
                return;
            foreach (Component component in Components)
            {
                if (component is MonoBehaviour behaviour)
                    behaviours.Add(behaviour);
            }
            foreach (Transform child in transform.Children)
                child.gameObject.Collect(behaviours);
        }

        internal GameObject CloneTree()
        {
            GameObject copy = new GameObject(name);
            copy.Active = Active;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;

            foreach (Component component in Components)
            {
                Component clone = (Component)Activator.CreateInstance(component.GetType());
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Each value is copied as it stands, so a list, or a reference to an
                        // object in this tree, is shared with the original; Unity clones
                        // serialized lists and points such references at the copy.
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                            field.SetValue(clone, field.GetValue(component));
                    }
                }
                clone.gameObject = copy;
                copy.Components.Add(clone);
            }

            foreach (Transform child in transform.Children)
            {
                GameObject childCopy = child.gameObject.CloneTree();
                Engine.Roots.Remove(childCopy);
                childCopy.transform.Parent = copy.transform;
                copy.transform.Children.Add(childCopy.transform);
            }
            return copy;
        }
    }

    public class Transform : Component
    {
        internal Transform Parent;
        internal readonly List<Transform> Children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        internal Transform(GameObject owner)
        {
            gameObject = owner;
        }

        public int childCount { get { return Children.Count; } }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public Vector3 position
        {
            get { return Parent == null ? localPosition : Parent.position + Parent.rotation * localPosition; }
            set { localPosition = Parent == null ? value : Quaternion.Inverse(Parent.rotation) * (value - Parent.position); }
        }

        public Quaternion rotation
        {
            get { return Parent == null ? localRotation : Parent.rotation * localRotation; }
            set { localRotation = Parent == null ? value : Quaternion.Inverse(Parent.rotation) * value; }
        }

        /// <summary>
        /// Keeps the world position and rotation, as the engine does by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;

            if (Parent == null)
                Engine.Roots.Remove(gameObject);
            else
                Parent.Children.Remove(this);

            Parent = newParent;
            if (Parent == null)
                Engine.Roots.Add(gameObject);
            else
                Parent.Children.Add(this);

            position = worldPos;
            rotation = worldRot;
        }

        // Translate and Rotate work in the object's own axes.
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool Awoken;
        internal bool Started;
        private readonly List<IEnumerator> Routines = new List<IEnumerator>();
        private readonly List<double> ResumeTimes = new List<double>();

        /// <summary>
        /// Runs the named method of this behaviour as a coroutine: at once up to its first yield,
        /// then on the frames its yields wait for.
        /// </summary>
        public void StartCoroutine(string methodName)
        {
            // Starts even on an inactive object in this stub; Unity logs an error and does not
            // start it.
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            IEnumerator routine = (IEnumerator)method.Invoke(this, null);
            Routines.Add(routine);
            ResumeTimes.Add(Engine.Now);
            StepRoutine(Routines.Count - 1);
        }

        internal void StepRoutines()
        {
            // Coroutines of a deactivated object pause here and go on once it is active again,
            // since Engine.Frame only steps active behaviours; Unity stops them.
            for (int i = Routines.Count - 1; i >= 0; i--)
            {
                if (Engine.Now >= ResumeTimes[i])
                    StepRoutine(i);
            }
        }

        private void StepRoutine(int i)
        {
            bool bRunning = false;
            try
            {
                bRunning = Routines[i].MoveNext();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            if (!bRunning)
            {
                Routines.RemoveAt(i);
                ResumeTimes.RemoveAt(i);
                return;
            }

            // A WaitForSeconds resumes once that much time has passed; anything else next frame.
            WaitForSeconds wait = Routines[i].Current as WaitForSeconds;
            // Engine.Now adds the unscaled frame time, so WaitForSeconds here ignores
            // Time.timeScale, while Unity's waits in scaled time.
            ResumeTimes[i] = Engine.Now + (wait != null ? Math.Max(wait.Seconds, 1e-6) : 1e-6);
        }
    }
}
