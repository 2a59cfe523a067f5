using System;

namespace SLua
{
    /// <summary>
    /// The project's own bindings, registered by LuaState.
    /// </summary>
    public class BindCustom
    {
        public static Action<IntPtr>[] GetBindList()
        {
            return new Action<IntPtr>[] { Lua_ScrollPageTower_AutoEX.reg, Lua_ScrollViewsTools_AutoEX.reg };
        }
    }
}
