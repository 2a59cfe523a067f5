// Stand-in for SLua's LuaState, over the NuGet package KeraLua (real Lua 5.4): a state with the
// standard libraries and every SLua.BindCustom bind list registered; it is not SLua.
using System;
using System.Collections.Generic;
using System.Reflection;
using KeraLua;

namespace SLua
{
    public class LuaState
    {
        /// <summary>Every state stays open while the program runs: delegates made from its functions may still call into it.</summary>
        static readonly List<Lua> s_open = new List<Lua>();
        readonly Lua m_lua = new Lua();

        public LuaState()
        {
            s_open.Add(m_lua);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type bind = assembly.GetType("SLua.BindCustom");
                if (bind == null)
                    continue;
                foreach (Action<IntPtr> reg in (Action<IntPtr>[])bind.GetMethod("GetBindList").Invoke(null, null))
                    reg(m_lua.Handle);
            }
        }

        /// <summary>Sets a global to the object.</summary>
        public object this[string name]
        {
            set
            {
                LuaObject.pushObject(m_lua.Handle, value);
                m_lua.SetGlobal(name);
            }
        }

        /// <summary>Runs the chunk; throws with Lua's message when it fails.</summary>
        public void doString(string chunk)
        {
            if (!m_lua.DoString(chunk))
                return;
            string message = m_lua.ToString(-1);
            m_lua.Pop(1);
            throw new Exception(message);
        }
    }
}
