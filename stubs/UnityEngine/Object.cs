// Stand-in for Unity's UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour, so that the
// scripts build and run on .NET; it is not Unity. A destroyed object equals null and tests false, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a;
            bool bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Unity writes the full type name with its namespace here, as in "Cube
            // (UnityEngine.GameObject)"; this stub gives only the short type name.
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>
        /// The first component of the type on an active object, or null.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (go.activeInHierarchy && go.GetComponent(type) != null)
                {
                    return go.GetComponent(type);
                }
            }
            return null;
        }

        /// <summary>
        /// Copies a GameObject, or a component's object, with its children and components. Fields are copied,
        /// and those pointing inside the copied tree point to the copies. Awake and OnEnable run when the copy
        /// is active.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Value is Component component)
                {
                    for (Type t = component.GetType(); t != typeof(Object); t = t.BaseType)
                    {
                        foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (field.GetValue(component) is Object value && map.TryGetValue(value, out Object mapped))
                            {
                                field.SetValue(component, mapped);
                            }
                        }
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.name = source.name + "(Clone)";
            copy.SetActive(source.activeSelf);
            return original is Component ? copy.GetComponent(original.GetType()) : copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.m_ActiveSelf = parent != null && source.activeSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.transform.m_Parent = parent;
            parent?.m_Children.Add(copy.transform);
            copy.transform.m_LocalPosition = source.transform.m_LocalPosition;
            copy.transform.m_LocalRotation = source.transform.m_LocalRotation;
            copy.transform.m_LocalScale = source.transform.m_LocalScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.m_Components)
            {
                if (component is Transform)
                {
                    continue;
                }
                // MemberwiseClone copies every field, private and non-serialized ones too, while
                // Unity's Instantiate copies only serialized fields.
                Component clone = (Component)component.MemberwiseClone();
                clone.m_GameObject = copy;
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.m_Awoken = false;
                    behaviour.m_Started = false;
                }
                copy.m_Components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.m_Children.ToArray())
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Destroys the object at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                EngineLoop.s_PendingDestroy.Add(obj);
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        readonly Transform m_Transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            s_All.Add(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            EngineLoop.ActivationChanged(this, was);
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            if (activeInHierarchy && component is MonoBehaviour behaviour)
            {
                EngineLoop.Wake(behaviour);
            }
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_Components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(typeof(T)) != null)
                {
                    return t.gameObject.GetComponent<T>();
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        /// <summary>
        /// This object's and its descendants' components of the type, depth first, on active objects only.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in go.m_Components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                Collect(child.gameObject, found);
            }
        }

        /// <summary>
        /// Calls every method of that name on this object's behaviours, public or not: with the value when it
        /// takes one parameter, bare when it takes none.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            // Unity does not send messages to inactive objects; this stub delivers them whatever
            // the object's active state.
            foreach (Component component in m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.m_Destroyed)
                {
                    received |= EngineLoop.Call(behaviour, methodName, value, true);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>
        /// The first active object with that name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Unity also reads a name containing '/' as a path through the hierarchy; this stub
            // only compares whole names.
            return s_All.Find(go => go.name == name && go.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return s_All.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour behaviour && behaviour.m_Awoken && gameObject.activeInHierarchy)
                {
                    EngineLoop.Call(behaviour, value ? "OnEnable" : "OnDisable", null, false);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        /// <summary>
        /// Calls the method of that name on this behaviour after the given seconds.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            EngineLoop.s_Invokes.Add(new EngineLoop.PendingInvoke(this, methodName, Time.time + time));
        }
    }
}
