-- Run by the example's LuaState: pages the tower and hands pointer input on to the scroll views
-- through their bindings, printing what each call gives back.
print("tower:Init(10, 2, 300, 20)", tower:Init(10, 2, 300, 20))
print("tower:GetPageCount()", tower:GetPageCount())
print("tower:SetPageCount(12)", tower:SetPageCount(12))
print("tower:GetPageCount()", tower:GetPageCount())
print("tower:GetCurrentPageIndex()", tower:GetCurrentPageIndex())
tower:SetPageUpdateCallBack(function(page) print("page callback", page) end)
print("tower:GotoPage(5)", tower:GotoPage(5))
print("tower:GetCurrentPageIndex()", tower:GetCurrentPageIndex())
print("tower:GetLocalPositionByIndex(3)", tower:GetLocalPositionByIndex(3))
local size = tower:GetViewSizeDelta()
print("tower:GetViewSizeDelta()", size.x, size.y)
print("tower:GotoPageUpdate(7, 4)", tower:GotoPageUpdate(7, 4))

tools:Init()
tools:OnInitializePotentialDrag(event)
tools:OnScroll(event)
print("tools: Init, OnInitializePotentialDrag(event), OnScroll(event) done")

-- Wrong calls come back empty and the script goes on.
print("tower.GetPageCount(5), not the component:", tower.GetPageCount(5))
print("tower:GotoPage('five'), a wrong argument type:", tower:GotoPage("five"))
print("tools:OnScroll(tower), a wrong argument type:", tools:OnScroll(tower))
print("tower:GotoPage(), a wrong argument count:", tower:GotoPage())
print("the script went on")
