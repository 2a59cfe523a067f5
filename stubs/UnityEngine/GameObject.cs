// Stand-in for UnityEngine.GameObject: a plain replacement of the engine's scene object; it is not Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        /// <summary>Every object of the scene, the engine's global state.</summary>
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool m_active = true;
        public string tag = "Untagged";

        public Transform transform { get; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Activator.CreateInstance(Array.Find(components, typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            transform.gameObject = this;
            this.components.Add(transform);
            all.Add(this);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
            }
        }

        public bool activeSelf
        {
            get { return m_active; }
        }

        public bool activeInHierarchy
        {
            get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy)
                Wake(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            // Inactive children are included, unlike Unity's parameterless call, which skips them.
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            foreach (Component c in components)
            {
                if (c is T t)
                    found.Add(t);
            }
            foreach (Transform child in transform.children)
                child.gameObject.Collect(found);
        }

        public void SetActive(bool value)
        {
            // Only Awake is sent on activation here; Unity also sends OnEnable and OnDisable.
            m_active = value;
            WakeAll();
        }

        /// <summary>Awake runs once for each component, when its object is first active in the hierarchy.</summary>
        internal void WakeAll()
        {
            if (!activeInHierarchy)
                return;
            foreach (Component c in components.ToArray())
                Wake(c);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.WakeAll();
        }

        static void Wake(Component c)
        {
            if (c.awoken)
                return;
            c.awoken = true;
            Component.Send(c, "Awake");
        }

        public static GameObject FindWithTag(string tag)
        {
            // An undefined tag gives null here, unlike Unity, which throws.
            return all.Find(go => go.tag == tag && go.activeInHierarchy);
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject clone = new GameObject(original.name, original.transform.GetType());
            clone.m_active = false;
            clone.tag = original.tag;
            clone.transform.SetParent(parent);
            for (int i = 0; i < original.components.Count; i++)
            {
                Component source = original.components[i];
                Component copy = i == 0 ? clone.transform : clone.AddComponent(source.GetType());
                // Every public instance field is copied by reference and no private one, and
                // references into the original hierarchy still point there, unlike Unity, which
                // copies serialized fields and remaps such references to the clone.
                foreach (FieldInfo field in source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    field.SetValue(copy, field.GetValue(source));
            }
            foreach (Transform child in original.transform.children)
                Clone(child.gameObject, clone.transform);
            clone.SetActive(original.m_active);
            return clone;
        }

        internal override void Destroyed()
        {
            if (destroyed)
                return;
            base.Destroyed();
            m_active = false;
            transform.SetParent(null);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Destroyed();
            foreach (Component c in components.ToArray())
                c.Destroyed();
            all.Remove(this);
        }
    }
}
