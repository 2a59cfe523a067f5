// Stand-in for UnityEngine's Object, Component, Behaviour and MonoBehaviour: a plain replacement
// of the engine's classes so the project's scripts run without Unity; it is not Unity.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>False once destroyed, as in Unity.</summary>
        public static implicit operator bool(Object o)
        {
            return o is not null && !o.destroyed;
        }

        /// <summary>Clones the object and its children; each component is made anew with its public fields copied.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject clone = GameObject.Clone(original, parent);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        public static void Destroy(Object obj)
        {
            obj.Destroyed();
        }

        internal virtual void Destroyed()
        {
            destroyed = true;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = gameObject.GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        internal override void Destroyed()
        {
            base.Destroyed();
            if (awoken)
                Send(this, "OnDestroy");
            gameObject.components.Remove(this);
        }

        /// <summary>Calls a magic method such as Awake or Update, private ones included, as Unity does.</summary>
        internal static void Send(Component target, string method)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(target, null);
                    return;
                }
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }
}
