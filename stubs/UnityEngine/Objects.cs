// Stand-in for the Unity engine, not the engine: objects, components and their hierarchy.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of engine objects; a destroyed one equals null and converts to false.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        internal virtual bool destroyed => false;

        public static implicit operator bool(Object obj) => !IsNull(obj);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        private static bool IsNull(Object obj) => obj is null || obj.destroyed;

        /// <summary>
        /// Destroys the object and its children at once
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            // Takes effect at once, so the object equals null straight away, unlike Unity, which
            // delays destruction until after the current frame's update.
            foreach (GameObject part in obj.Tree(true))
                part.killed = true;
            obj.transform.Siblings.Remove(obj.transform);
        }

        public static void DontDestroyOnLoad(GameObject obj) => obj.kept = true;

        /// <summary>
        /// Active copy of the hierarchy, its components and their field values, at the same local position under parent
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            GameObject copy = Copy(original, parent);
            // The copy is always made active, unlike Unity, where it keeps the original's active
            // state; its fields are also copied as they are, without Unity's redirect of
            // references into the new hierarchy.
            copy.SetActive(true);
            return copy;
        }

        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() => GameObject.Live().SelectMany(obj => obj.components.OfType<T>()).ToArray();

        private static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Skip(1))
                copy.components.Add(component.Clone(copy));
            foreach (Transform child in original.transform)
                Copy(child.gameObject, copy.transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool killed;                   //destroyed
        internal bool kept;                     //survives scene loads

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Transform.roots.Add(transform);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal override bool destroyed => killed;

        /// <summary>
        /// Active objects of every scene, depth-first
        /// </summary>
        internal static IEnumerable<GameObject> Live() => Transform.roots.Where(root => root.gameObject.activeSelf).SelectMany(root => root.gameObject.Tree(false));

        /// <summary>
        /// This object, then its children depth-first; only active children unless all
        /// </summary>
        internal IEnumerable<GameObject> Tree(bool all)
        {
            yield return this;
            foreach (Transform child in transform.children.Where(child => all || child.gameObject.activeSelf))
                foreach (GameObject obj in child.gameObject.Tree(all))
                    yield return obj;
        }

        public static GameObject Find(string name) => Live().FirstOrDefault(obj => obj.name == name);

        /// <summary>
        /// Sets only the flag, unlike Unity, which also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree(false).SelectMany(obj => obj.components.OfType<T>()).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool destroyed => gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal Component Clone(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    /// <summary>
    /// Position, scale and children; the world position is the parent's plus the local one
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        internal List<Transform> Siblings => parentTransform == null ? roots : parentTransform.children;

        /// <summary>
        /// Keeps the local position
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Siblings.Remove(this);
                parentTransform = value;
                Siblings.Add(this);
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            // Adds local positions only, ignoring the parent's scale and rotation, which Unity
            // applies.
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void Translate(Vector3 translation) => localPosition = localPosition + translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 angles) => eulerAngles = eulerAngles + angles;
    }
}
