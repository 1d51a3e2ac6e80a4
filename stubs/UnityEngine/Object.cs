// A stand-in for the Unity engine: the object model of a scene (objects, components, hierarchy).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything in a scene. A destroyed object compares equal to null, as in the engine.
    /// </summary>
    public class Object
    {
        private string objectName = "";
        internal bool dying;
        internal bool destroyed;

        public virtual string name
        {
            get { return this.objectName; }
            set { this.objectName = value; }
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (!a && !b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Takes effect at the end of the frame. A GameObject takes its components and children along.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        /// <summary>
        /// The stand-in loads a single scene, so every object already lives on.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    /// <summary>
    /// A part of a GameObject. Its look-ups go through its GameObject.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awake;
        internal bool started;

        public Transform transform => this.gameObject.transform;

        public override string name
        {
            get { return this.gameObject.name; }
            set { this.gameObject.name = value; }
        }

        public T GetComponent<T>() => this.gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => this.GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => this.gameObject.GetComponentsInChildren<T>();

        /// <summary>
        /// Looks on this object first, then on each ancestor in turn.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var current = this.transform; current != null; current = current.parent)
            {
                var component = current.gameObject.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
    }

    /// <summary>
    /// Base of the game's scripts. Engine.Step finds their lifecycle methods by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine up to its first yield now; Engine.Step resumes it later.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    /// <summary>
    /// An object of the scene. It joins the scene when made, with a Transform of its own.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            this.transform = this.AddComponent<Transform>();
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// Null public arrays are given an empty array, as the engine's serializer does.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.FieldType.IsArray && field.GetValue(component) == null)
                {
                    field.SetValue(component, System.Array.CreateInstance(field.FieldType.GetElementType(), 0));
                }
            }
            this.components.Add(component);
            Engine.Add(component);
            return component;
        }

        public T GetComponent<T>() => this.components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// This object's components first, then every descendant's in hierarchy order.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return this.components.OfType<T>()
                .Concat(this.transform.children.SelectMany((child) => child.gameObject.GetComponentsInChildren<T>()))
                .ToArray();
        }
    }

    /// <summary>
    /// Place in the hierarchy and position of a GameObject.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;

        public Transform parent
        {
            get
            {
                return this.parentTransform;
            }

            set
            {
                if (this.parentTransform != null)
                {
                    this.parentTransform.children.Remove(this);
                }
                this.parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        public int childCount => this.children.Count;

        public Transform GetChild(int index) => this.children[index];
    }
}
