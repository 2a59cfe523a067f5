// Stand-in for UnityEngine's UI parts (RectTransform, UIBehaviour, PointerEventData, ScrollRect,
// the Preserve attribute): plain holders of positions and sizes, drawing nothing; it is not Unity.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.Scripting
{
    public class PreserveAttribute : Attribute
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class PointerEventData
    {
        public Vector2 scrollDelta;
    }
}

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public float scrollSensitivity = 1f;
        public Vector2 velocity;

        /// <summary>A drag about to start stops the scrolling.</summary>
        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            velocity = new Vector2(0f, 0f);
        }

        public void OnScroll(PointerEventData eventData)
        {
            content.anchoredPosition = new Vector2(content.anchoredPosition.x + eventData.scrollDelta.x * scrollSensitivity,
                content.anchoredPosition.y + eventData.scrollDelta.y * scrollSensitivity);
        }
    }
}
