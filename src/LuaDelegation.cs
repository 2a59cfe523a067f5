using System;

namespace SLua
{
    /// <summary>
    /// Turns the Lua functions that scripts hand to the bindings into C# delegates.
    /// </summary>
    public partial class LuaDelegation : LuaObject
    {
        /// <summary>
        /// Keeps a reference to the Lua function at p (nil gives null) and returns a delegate that
        /// calls it with the page index; an error in the Lua function is logged.
        /// </summary>
        static internal void checkDelegate(IntPtr l, int p, out ScrollPageTower.PageUpdateCallBack ua)
        {
            if (LuaDLL.lua_isnil(l, p))
            {
                ua = null;
                return;
            }
            LuaDLL.lua_pushvalue(l, p);
            int reference = LuaDLL.luaL_ref(l, LuaIndexes.LUA_REGISTRYINDEX);
            ua = (int pageIndex) =>
            {
                LuaDLL.lua_getref(l, reference);
                pushValue(l, pageIndex);
                if (LuaDLL.lua_pcall(l, 1, 0, 0) != 0)
                {
                    KEngine.XLog.LogError(LuaDLL.lua_tostring(l, -1));
                    LuaDLL.lua_pop(l, 1);
                }
            };
        }
    }
}
