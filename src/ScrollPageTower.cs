using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages a ScrollRect whose content stacks its pages upwards: page 0 at the bottom, each page
/// pageHeight + spacing above the last. Every page reached is reported through the callback.
/// </summary>
[SLua.CustomLuaClass]
public class ScrollPageTower : MonoBehaviour
{
    public delegate void PageUpdateCallBack(int pageIndex);

    int m_pageCount;
    int m_pageIndex;
    float m_pageHeight;
    float m_spacing;
    PageUpdateCallBack m_callback;
    int m_targetIndex;
    int m_framesLeft;

    RectTransform content
    {
        get { return GetComponent<ScrollRect>().content; }
    }

    /// <summary>Setting it resizes the content to hold every page.</summary>
    public int PageCount
    {
        get { return m_pageCount; }
        set
        {
            m_pageCount = value;
            content.sizeDelta = new Vector2(content.sizeDelta.x, value * (m_pageHeight + m_spacing));
        }
    }

    public void Init(int pageCount, int pageIndex, float pageHeight, float spacing)
    {
        m_pageHeight = pageHeight;
        m_spacing = spacing;
        PageCount = pageCount;
        GotoPage(pageIndex);
    }

    /// <summary>The local y of the page in the content.</summary>
    public float GetLocalPositionByIndex(int index)
    {
        return index * (m_pageHeight + m_spacing);
    }

    int Clamp(int index)
    {
        return Math.Max(0, Math.Min(index, m_pageCount - 1));
    }

    /// <summary>Moves the content to the page at once.</summary>
    public void GotoPage(int index)
    {
        m_framesLeft = 0;
        m_pageIndex = Clamp(index);
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, -GetLocalPositionByIndex(m_pageIndex));
        if (m_callback != null)
            m_callback(m_pageIndex);
    }

    /// <summary>Moves the content to the page over frameCount frames.</summary>
    public void GotoPageUpdate(int index, int frameCount)
    {
        m_targetIndex = Clamp(index);
        m_framesLeft = Math.Max(frameCount, 1);
    }

    void Update()
    {
        if (m_framesLeft <= 0)
            return;
        if (--m_framesLeft == 0)
        {
            GotoPage(m_targetIndex);
            return;
        }
        float y = content.anchoredPosition.y;
        y += (-GetLocalPositionByIndex(m_targetIndex) - y) / (m_framesLeft + 1);
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
    }

    public int GetCurrentPageIndex()
    {
        return m_pageIndex;
    }

    public void SetPageUpdateCallBack(PageUpdateCallBack callback)
    {
        m_callback = callback;
    }

    public Vector2 GetViewSizeDelta()
    {
        return GetComponent<ScrollRect>().viewport.sizeDelta;
    }
}
