// Stand-in for UnityEngine.Transform: a plain replacement of the engine's hierarchy node; it is not Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_parent;
        public Vector3 localPosition;

        public Transform parent
        {
            get { return m_parent; }
        }

        /// <summary>The sum of the local positions up the parents.</summary>
        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
        }

        public void SetParent(Transform parent)
        {
            if (m_parent != null)
                m_parent.children.Remove(this);
            m_parent = parent;
            if (parent != null)
                parent.children.Add(this);
            gameObject.WakeAll();
        }

        public Transform Find(string name)
        {
            return children.Find(child => child.gameObject.name == name);
        }
    }
}
