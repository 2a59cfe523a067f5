using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Hands pointer input on to every ScrollRect in its children, so nested scroll views move together.
/// </summary>
[SLua.CustomLuaClass]
public class ScrollViewsTools : UIBehaviour
{
    ScrollRect[] m_scrollRects;

    public void Init()
    {
        m_scrollRects = GetComponentsInChildren<ScrollRect>();
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        foreach (ScrollRect scrollRect in m_scrollRects)
            scrollRect.OnInitializePotentialDrag(eventData);
    }

    public void OnScroll(PointerEventData eventData)
    {
        foreach (ScrollRect scrollRect in m_scrollRects)
            scrollRect.OnScroll(eventData);
    }
}
