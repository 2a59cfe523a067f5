/*
 * Drives a ScrollPageTower and a ScrollViewsTools from Lua chunks, and checks the results both
 * inside Lua and on the C# objects; a failed Lua assert makes doString throw, which fails the
 * fact. xUnit builds a new instance for each fact, so every fact gets fresh objects bound as the
 * globals tower, tools and event. Run captures Console.Error for a single chunk, and Scene.Frames
 * runs between chunks whose results depend on frames passing.
 */
using System;
using System.IO;
using SLua;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LuaTests
{
    readonly LuaState m_lua = new LuaState();
    readonly ScrollPageTower m_tower;
    readonly ScrollViewsTools m_tools;
    readonly ScrollRect[] m_lists = new ScrollRect[2];

    /// <summary>
    /// Viewport and content are root objects, not children of the scroll, and velocity starts at
    /// (0, 40) so that a reset to zero can be seen.
    /// </summary>
    static ScrollRect Scroll(Transform parent)
    {
        ScrollRect scroll = new GameObject("scroll", typeof(RectTransform), typeof(ScrollRect)).GetComponent<ScrollRect>();
        scroll.transform.SetParent(parent);
        scroll.viewport = (RectTransform)new GameObject("viewport", typeof(RectTransform)).transform;
        scroll.viewport.sizeDelta = new Vector2(640f, 320f);
        scroll.content = (RectTransform)new GameObject("content", typeof(RectTransform)).transform;
        scroll.velocity = new Vector2(0f, 40f);
        return scroll;
    }

    public LuaTests()
    {
        // The tower shares the scroll's object, so its GetComponent<ScrollRect> finds this scroll,
        // and the object is active, so Awake is sent at once.
        m_tower = Scroll(null).gameObject.AddComponent<ScrollPageTower>();
        m_tools = new GameObject("tools", typeof(RectTransform), typeof(ScrollViewsTools)).GetComponent<ScrollViewsTools>();
        m_lists[0] = Scroll(m_tools.transform);
        m_lists[1] = Scroll(m_tools.transform);
        PointerEventData pointer = new PointerEventData();
        // The two lists have sensitivity 1 and 10, so this delta moves their content by 2 and by
        // 20.
        pointer.scrollDelta = new Vector2(0f, 2f);
        m_lua["tower"] = m_tower;
        m_lua["tools"] = m_tools;
        m_lua["event"] = pointer;
    }

    /// <summary>Runs the chunk and gives back what XLog wrote.</summary>
    string Run(string chunk)
    {
        // The writer is restored in finally, so a throwing chunk leaves Console.Error as it was,
        // but that chunk's captured text is lost with the exception.
        TextWriter error = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try
        {
            m_lua.doString(chunk);
        }
        finally
        {
            Console.SetError(error);
        }
        return log.ToString();
    }

    [Fact]
    public void ALuaScriptPagesTheTower()
    {
        Assert.Equal("", Run(@"
            tower:Init(10, 2, 300, 20)
            assert(tower:GetPageCount() == 10 and tower:GetCurrentPageIndex() == 2)
            tower:SetPageCount(12)
            assert(tower:GetPageCount() == 12)
            tower:SetPageUpdateCallBack(function(page) got = page end)
            tower:GotoPage(5)
            assert(got == 5 and tower:GetCurrentPageIndex() == 5)
            assert(tower:GetLocalPositionByIndex(3) == 960)
            local size = tower:GetViewSizeDelta()
            assert(size.x == 640 and size.y == 320)
            tower:GotoPageUpdate(7, 4)"));
        // The fact expects page 7 only after a fourth frame: after three frames, the callback has
        // still last been given 5.
        Scene.Frames(3);
        Run("assert(got == 5 and tower:GetCurrentPageIndex() == 5)");
        Scene.Frames(1);
        Run("assert(got == 7 and tower:GetCurrentPageIndex() == 7)");
        // The expected values are multiples of the 320 viewport height: 2240 is 7 × 320, and the
        // 960 above is 3 × 320.
        Assert.Equal(-2240f, m_tower.GetComponent<ScrollRect>().content.anchoredPosition.y);
        Assert.Equal(12 * 320f, m_tower.GetComponent<ScrollRect>().content.sizeDelta.y);
    }

    [Fact]
    public void ALuaScriptHandsPointerInputOn()
    {
        m_lists[1].scrollSensitivity = 10f;
        Assert.Equal("", Run("tools:Init() tools:OnInitializePotentialDrag(event) tools:OnScroll(event)"));
        Assert.Equal(new Vector2(0f, 0f), m_lists[0].velocity);
        Assert.Equal(new Vector2(0f, 0f), m_lists[1].velocity);
        Assert.Equal(2f, m_lists[0].content.anchoredPosition.y);
        Assert.Equal(20f, m_lists[1].content.anchoredPosition.y);
    }

    [Fact]
    public void WrongCallsComeBackEmptyAndTheScriptGoesOn()
    {
        // The dot call passes 5 as self, so no tower is found, and each wrong call here should log
        // and return no values.
        Assert.Equal("GetPageCount:Can't find ScrollPageTower!!!", Run("assert(select('#', tower.GetPageCount(5)) == 0)").Trim());
        Assert.Contains("number expected", Run("assert(select('#', tower:GotoPage('five')) == 0)"));
        Assert.Contains("PointerEventData expected", Run("assert(select('#', tools:OnScroll(tower)) == 0)"));
        Assert.Equal("", Run("assert(select('#', tower:GotoPage()) == 0) assert(select('#', tower:Init(1, 2)) == 0)"));
    }

    [Fact]
    public void AnErrorInTheLuaCallbackIsLogged()
    {
        // A callback error is expected only in the log: the chunk still goes on to set ok, and a
        // nil callback then logs nothing.
        Run("tower:Init(10, 0, 300, 20) tower:SetPageUpdateCallBack(function(page) error('no page ' .. page) end)");
        Assert.Contains("no page 3", Run("tower:GotoPage(3) ok = true"));
        Run("assert(ok)");
        Assert.Equal("", Run("tower:SetPageUpdateCallBack(nil) tower:GotoPage(4)"));
    }
}
