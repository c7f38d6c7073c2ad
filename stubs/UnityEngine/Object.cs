// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, MonoBehaviour, ScriptableObject), which cannot run here. It keeps a plain scene of
// GameObjects and calls Awake, Start, Update and OnDestroy by name as Unity does; EngineHost is
// the host's side: it steps frames and clears the scene. Only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public Object()
        {
            EngineHost.live.Add(this);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        /// <summary>
        /// Copies a GameObject with its children (name, place and scale; components are not
        /// copied) into the scene, named as Unity names a clone.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var source = (GameObject)original;
            var copy = new GameObject(source.name + "(Clone)");
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            foreach (var child in source.transform.children.ToList())
            {
                var childCopy = (GameObject)Instantiate(child.gameObject);
                childCopy.name = child.gameObject.name;
                childCopy.transform.parent = copy.transform;
            }
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Destruction is immediate in this stub. Unity instead delays it until after the
            // current frame's Update loop.
            if (IsNull(obj))
            {
                return;
            }
            obj.destroyed = true;
            EngineHost.live.Remove(obj);
            var go = obj as GameObject;
            if (!ReferenceEquals(go, null))
            {
                foreach (var child in go.transform.children.ToList())
                {
                    Destroy(child.gameObject);
                }
                foreach (var component in go.components.ToList())
                {
                    Destroy(component);
                }
                go.transform.parent = null;
                Destroy(go.transform);
                EngineHost.scene.Remove(go);
            }
            var behaviour = obj as MonoBehaviour;
            if (!ReferenceEquals(behaviour, null))
            {
                behaviour.gameObject.components.Remove(behaviour);
                if (behaviour.awoken)
                {
                    EngineHost.Call(behaviour, "OnDestroy");
                }
            }
        }

        /// <summary>
        /// This does nothing in this stub, and ClearScene still destroys the target. In Unity the
        /// object survives scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            // This skips only destroyed objects, so it can return a component of an inactive
            // GameObject, unlike Unity, which by default ignores inactive objects.
            return EngineHost.scene.Where(go => !go.destroyed).SelectMany(go => go.components)
                .OfType<T>().FirstOrDefault(c => !c.destroyed);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; }

        public GameObject(string name) : this(name, true)
        {
        }

        // An asset (a prefab or a bundle's object) is not part of the scene until instantiated.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform { gameObject = this };
            if (inScene)
            {
                EngineHost.scene.Add(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            if (activeSelf)
            {
                EngineHost.Awake(component);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Components added while inactive are woken on activation, as in Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            // Only the flag changes here: OnEnable and OnDisable are never called. Deactivating a
            // parent does not hide its children from Find or Step, as it would in Unity.
            activeSelf = value;
            if (value)
            {
                foreach (var component in components.ToList())
                {
                    EngineHost.Awake(component);
                }
            }
        }

        public static GameObject Find(string name)
        {
            // Only exact names match, and only the object's own active flag is checked. Unity also
            // accepts a path with '/' and needs the object to be active in the hierarchy.
            return EngineHost.scene.FirstOrDefault(go => go.activeSelf && go.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            // Reparenting keeps localPosition and localScale as they are. Unity's parent setter
            // instead keeps the world position and scale and changes the local values.
            set
            {
                if (!ReferenceEquals(_parent, null))
                {
                    _parent.children.Remove(this);
                }
                _parent = value;
                if (!ReferenceEquals(value, null))
                {
                    value.children.Add(this);
                }
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            coroutine.Advance();
            if (!coroutine.done)
            {
                EngineHost.coroutines.Add(coroutine);
            }
            return coroutine;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // No Awake or OnEnable is called on the new instance here, unlike Unity's
            // CreateInstance.
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            JsonUtility.FillSerializableFields(instance);
            return instance;
        }
    }

    public sealed class Coroutine
    {
        private readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitFor;
        private float _resumeAt;
        private int _frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        internal bool alive
        {
            // Only finishing or a destroyed owner stops a coroutine here. In Unity, deactivating
            // the owner's GameObject also stops its coroutines.
            get { return !done && _owner != null; }
        }

        // A plain yield, WaitForEndOfFrame or an operation resumes on the next frame.
        internal bool ready
        {
            get
            {
                if (_frame >= EngineHost.frame)
                {
                    return false;
                }
                if (_waitFor is WaitForSeconds)
                {
                    return Time.time >= _resumeAt;
                }
                var other = _waitFor as Coroutine;
                return other == null || other.done;
            }
        }

        internal void Advance()
        {
            while (_stack.Count > 0)
            {
                var top = _stack.Peek();
                if (!top.MoveNext())
                {
                    _stack.Pop();
                    continue;
                }
                var nested = top.Current as IEnumerator;
                if (nested != null)
                {
                    _stack.Push(nested);
                    continue;
                }
                _waitFor = top.Current;
                var wait = _waitFor as WaitForSeconds;
                if (wait != null)
                {
                    _resumeAt = Time.time + wait.seconds;
                }
                _frame = EngineHost.frame;
                return;
            }
            done = true;
        }
    }

    /// <summary>
    /// The host's part of the stand-in: frame steps and scene clearing.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<Object> live = new List<Object>();
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;

        /// <summary>
        /// Advances time by one frame: Start where it is due, Update, then the coroutines.
        /// </summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var behaviours = ActiveBehaviours();
            foreach (var behaviour in behaviours.Where(b => b && !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b))
            {
                Call(behaviour, "Update");
            }
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.alive && coroutine.ready)
                {
                    coroutine.Advance();
                }
            }
            coroutines.RemoveAll(c => !c.alive);
        }

        /// <summary>
        /// Steps frames of the given length until the given time has passed.
        /// </summary>
        public static void Run(float seconds, float deltaTime = 0.1f)
        {
            for (float passed = 0; passed < seconds; passed += deltaTime)
            {
                Step(deltaTime);
            }
        }

        /// <summary>
        /// Destroys every object, scene and assets alike, as a fresh start of the program would.
        /// </summary>
        public static void ClearScene()
        {
            for (int pass = 0; pass < 10 && live.Count > 0; pass++)
            {
                foreach (var obj in live.ToList())
                {
                    Object.Destroy(obj);
                }
            }
            coroutines.Clear();
            Time.time = 0;
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            return scene.Where(go => go.activeSelf).SelectMany(go => go.components)
                .OfType<MonoBehaviour>().Where(b => b.awoken).ToList();
        }

        internal static void Awake(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour != null && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
        }

        // Unity finds its messages by name, private ones and those of base classes too.
        internal static void Call(MonoBehaviour target, string message)
        {
            for (var type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }
}
