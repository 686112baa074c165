// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// ScriptableObject): not Unity. Only what the game's scripts and the example host call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object; a destroyed object tests as null, as Unity's does.
    /// </summary>
    public class Object
    {
        #region Fields

        private string objectName = "";

        /// <summary>True once the object has been destroyed.</summary>
        internal bool destroyed;

        #endregion

        #region Accessors

        public virtual string name
        {
            get
            {
                return objectName;
            }
            set
            {
                objectName = value;
            }
        }

        #endregion

        #region Operators

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
                return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object obj ? this == obj : other == null && !this;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Destroys a game object with its children, or a single component, at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.destroyed.Add(obj);
        }

        /// <summary>
        /// Destroys a game object with its children, or a single component, now.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj)
                return;

            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component component in go.components)
                    component.destroyed = true;
                go.transform.SetParent(null);
                Engine.objects.Remove(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }

            obj.destroyed = true;
        }

        /// <summary>
        /// Keeps the object's root game object over scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
            go.transform.Root.gameObject.dontDestroyOnLoad = true;
        }

        /// <summary>
        /// Finds every live component of type T on active game objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToArray();
        }

        #endregion
    }

    /// <summary>
    /// Game object: a named, tagged and layered holder of components.
    /// </summary>
    public sealed class GameObject : Object
    {
        #region Fields

        internal readonly List<Component> components = new List<Component>();

        internal bool dontDestroyOnLoad;

        private bool active = true;

        public string tag = "Untagged";

        public int layer;

        #endregion

        #region Constructor

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        #endregion

        #region Accessors

        public Transform transform { get; }

        public bool activeInHierarchy
        {
            get
            {
                return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
            }
        }

        #endregion

        #region Methods

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return GetComponents<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        /// <summary>
        /// Finds an active game object by name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        #endregion
    }

    /// <summary>
    /// Base of everything attached to a game object.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get
            {
                return gameObject.transform;
            }
        }

        public override string name
        {
            get
            {
                return gameObject.name;
            }
            set
            {
                gameObject.name = value;
            }
        }

        public string tag
        {
            get
            {
                return gameObject.tag;
            }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }
    }

    /// <summary>
    /// A component that can be enabled or disabled.
    /// </summary>
    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    /// Base of the game's scripts; the engine loop sends its messages by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;

        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    /// <summary>
    /// An asset that holds serialized data.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    /// <summary>
    /// Position, rotation and hierarchy of a game object; rotation and scale do not carry to children.
    /// </summary>
    public class Transform : Component
    {
        #region Fields

        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;

        public Quaternion rotation = Quaternion.identity;

        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        #endregion

        #region Accessors

        public Transform parent { get; private set; }

        internal Transform Root
        {
            get
            {
                return parent == null ? this : parent.Root;
            }
        }

        public Vector3 position
        {
            get
            {
                return parent == null ? localPosition : parent.position + localPosition;
            }
            set
            {
                localPosition = parent == null ? value : value - parent.position;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the parent, keeping the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        /// <summary>
        /// Finds a descendant by a path of child names such as "a/b".
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        /// <summary>
        /// Moves the transform along its own axes.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        /// <summary>
        /// Turns the forward axis towards a world position.
        /// </summary>
        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
        }

        #endregion
    }
}
