// Stand-in for the Unity engine (not Unity's code): objects, components, the transform hierarchy and the
// loop that runs scripts, with only what the project's scripts, the example and the tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { DontUnloadUnusedAsset = 32, HideAndDontSave = 61 }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        public HideFlags hideFlags { get; set; }

        // Destruction is immediate here; the engine defers Destroy to the end of the frame.
        public static void Destroy(Object obj) => DestroyImmediate(obj);
        public static void DestroyImmediate(Object obj) => obj?.OnDestroyed();
        /// <summary>
        /// Given a component, Unity copies its whole GameObject; this stub copies only the
        /// component, which keeps the original's gameObject without being in its component list.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T) original.Clone();
        internal virtual void OnDestroyed() => destroyed = true;
        internal virtual Object Clone() => (Object) MemberwiseClone();

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Unity adds the object's type in brackets after the name; this stub returns the name
        /// alone.
        /// </summary>
        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public int layer { get; set; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = attach(new Transform());
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = attach(new T());
            // Awake is sent but OnEnable is not, unlike Unity, which sends OnEnable after Awake to
            // an enabled behaviour.
            EngineLoop.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        private T attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal override void OnDestroyed()
        {
            base.OnDestroyed();
            foreach (Transform child in transform) child.gameObject.OnDestroyed();
            transform.SetParent(null);
            components.ForEach(component => component.destroyed = true);
            all.Remove(this);
        }

        // Copies the object with its components, field by field, and its children.
        internal override Object Clone()
        {
            GameObject copy = new GameObject(name + "(Clone)") {layer = layer};
            (copy.transform.localPosition, copy.transform.localRotation, copy.transform.localScale) =
                (transform.localPosition, transform.localRotation, transform.localScale);
            // The copied components get no Awake here, whereas Unity sends Awake to the components
            // of an instantiated active object.
            components.Where(c => !(c is Transform)).ToList().ForEach(c => copy.attach((Component) c.Clone()));
            foreach (Transform child in transform)
            {
                GameObject childCopy = (GameObject) child.gameObject.Clone();
                childCopy.name = child.name;
                childCopy.transform.SetParent(copy.transform, false);
            }

            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal override void OnDestroyed()
        {
            base.OnDestroyed();
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this sends neither OnEnable nor OnDisable, as Unity does; here it only gates
        /// Start and Update in EngineLoop.RunFrame.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            T instance = new T();
            // Unity sends Awake before OnEnable to a new instance; this stub sends only OnEnable.
            EngineLoop.Send(instance, "OnEnable");
            return instance;
        }
    }

    // Positions and rotations compose through the parents; a parent's scale is not applied.
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> _children = new List<Transform>();
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        private Transform _parent;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            (Vector3 oldPosition, Quaternion oldRotation) = (position, rotation);
            _parent?._children.Remove(this);
            _parent = newParent;
            newParent?._children.Add(this);
            if (worldPositionStays) (position, rotation) = (oldPosition, oldRotation);
        }

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();
    }

    /// <summary>
    /// Not part of the engine's API: plays the engine's part that runs scripts, for the example and the tests.
    /// </summary>
    public static class EngineLoop
    {
        // Kept here rather than on the behaviour, so that a copy made by Instantiate starts again.
        private static readonly HashSet<MonoBehaviour> _started = new HashSet<MonoBehaviour>();

        // One frame: Start once for each enabled MonoBehaviour that has not started, then Update.
        public static void RunFrame(float deltaTime, params int[] mouseButtonsDown)
        {
            (Time.deltaTime, Input.mouseButtonsDown) = (deltaTime, mouseButtonsDown);
            List<MonoBehaviour> live = GameObject.all.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in live.Where(b => b.enabled && !_started.Contains(b)))
            {
                _started.Add(behaviour);
                Send(behaviour, "Start");
            }

            foreach (MonoBehaviour behaviour in live.Where(b => b.enabled && !b.destroyed)) Send(behaviour, "Update");
            Input.mouseButtonsDown = new int[0];
        }

        // Destroys every object, as loading an empty scene would.
        public static void Clear() => GameObject.all.ToList().ForEach(Object.DestroyImmediate);

        internal static void Send(object target, string message) => target.GetType()
            .GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                Type.EmptyTypes, null)?.Invoke(target, null);
    }
}
