// A stand-in for the Unity engine: the scene's objects and components that src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags
    {
        None,
        DontSave,
        HideAndDontSave
    }

    public class Object
    {
        public string name;
        public HideFlags hideFlags;

        public static implicit operator bool(Object obj)
        {
            // True for any non-null reference; Unity's test is also false once the object is
            // destroyed.
            return obj != null;
        }

        public static void Destroy(Object obj)
        {
            // Only a GameObject is dropped, at once, from the scene list; a component passed here
            // stays, where Unity removes it at the end of the frame.
            if (obj is GameObject gameObject)
            {
                GameObject.sceneObjects.Remove(gameObject);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Destroy(obj);
        }

        /// <summary>
        /// The components of that type on the scene's active objects, in an array of that type.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            Component[] found = GameObject.sceneObjects.Where(go => go.activeSelf)
                .SelectMany(go => go.m_Components).Where(type.IsInstanceOfType).ToArray();
            Object[] result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = (GameObject)original;
            GameObject clone = new GameObject(source.name + "(Clone)");
            foreach (Component component in source.m_Components.Where(c => !(c is Transform)))
            {
                // Only the object's own components are copied, shallowly, and not its children;
                // Unity clones the whole hierarchy.
                clone.Attach((Component)component.MemberwiseClone());
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.localScale = source.transform.localScale;
            return clone;
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// The loaded scene: every GameObject made and not destroyed, set up by the host.
        /// </summary>
        public static readonly List<GameObject> sceneObjects = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            foreach (Type type in components)
            {
                AddComponent(type);
            }
            sceneObjects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity also sends OnEnable or OnDisable.
            activeSelf = value;
        }

        public Component AddComponent(Type type)
        {
            return Attach((Component)Activator.CreateInstance(type));
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            m_Components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return m_Components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Over this object and its active children, at every depth.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return m_Components.OfType<T>().Concat(transform.m_Children.Select(child => child.gameObject)
                .Where(child => child.activeSelf).SelectMany(child => child.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class ScriptableObject : Object
    {
    }

    /// <summary>
    /// Keeps its values as given: there is no hierarchy maths, so the local rotation is the
    /// rotation, and a parent only links its children for GetComponentsInChildren.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> m_Children = new List<Transform>();
        Transform m_Parent;

        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Quaternion localRotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                m_Parent = value;
                // An old parent keeps this child listed, and null throws here, where Unity
                // detaches.
                value.m_Children.Add(this);
            }
        }

        public void Rotate(Vector3 eulers)
        {
            rotation = rotation * Quaternion.Euler(eulers);
        }
    }
}
