// Stand-in for SLua's LuaCSFunction, LuaDLL and LuaObject: the binding layer the scripts call,
// over the NuGet package KeraLua (real Lua 5.4); it is not SLua. No Lua error is raised here, so
// none unwinds through C# frames: a wrong argument throws a C# exception for the binding to catch.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KeraLua;
using UnityEngine;

namespace SLua
{
    public delegate int LuaCSFunction(IntPtr l);

    public static class LuaIndexes
    {
        public const int LUA_REGISTRYINDEX = -1001000;
    }

    public static class LuaDLL
    {
        public static int lua_gettop(IntPtr l) { return Lua.FromIntPtr(l).GetTop(); }
        public static bool lua_isnil(IntPtr l, int index) { return Lua.FromIntPtr(l).IsNil(index); }
        public static void lua_pushvalue(IntPtr l, int index) { Lua.FromIntPtr(l).PushCopy(index); }
        public static int luaL_ref(IntPtr l, int t) { return Lua.FromIntPtr(l).Ref((LuaRegistry)t); }
        public static void lua_getref(IntPtr l, int reference) { Lua.FromIntPtr(l).RawGetInteger(LuaRegistry.Index, reference); }
        public static int lua_pcall(IntPtr l, int nArgs, int nResults, int errfunc) { return (int)Lua.FromIntPtr(l).PCall(nArgs, nResults, errfunc); }
        public static string lua_tostring(IntPtr l, int index) { return Lua.FromIntPtr(l).ToString(index); }
        public static void lua_pop(IntPtr l, int n) { Lua.FromIntPtr(l).Pop(n); }
    }

    public class LuaObject
    {
        /// <summary>The C# objects handed to Lua; a userdata holds its object's index here.</summary>
        static readonly List<object> s_objects = new List<object>();
        /// <summary>Keeps the functions handed to Lua from being collected.</summary>
        static readonly List<LuaFunction> s_functions = new List<LuaFunction>();

        static object ToObject(Lua lua, int p)
        {
            if (lua.Type(p) != LuaType.UserData)
                return null;
            int index = Marshal.ReadInt32(lua.ToUserData(p));
            return index >= 0 && index < s_objects.Count ? s_objects[index] : null;
        }

        static Exception ArgumentError(Lua lua, int p, string expected)
        {
            return new ArgumentException(string.Format("bad argument #{0} ({1} expected, got {2})", p - 1, expected, lua.TypeName(p)));
        }

        /// <summary>The object behind the userdata at 1, or null.</summary>
        public static object checkSelf(IntPtr l)
        {
            return ToObject(Lua.FromIntPtr(l), 1);
        }

        static double CheckNumber(IntPtr l, int p)
        {
            Lua lua = Lua.FromIntPtr(l);
            if (!lua.IsNumber(p))
                throw ArgumentError(lua, p, "number");
            return lua.ToNumber(p);
        }

        public static void checkType(IntPtr l, int p, out int v)
        {
            v = (int)CheckNumber(l, p);
        }

        public static void checkType(IntPtr l, int p, out float v)
        {
            v = (float)CheckNumber(l, p);
        }

        public static void checkType<T>(IntPtr l, int p, out T o) where T : class
        {
            Lua lua = Lua.FromIntPtr(l);
            o = ToObject(lua, p) as T;
            if (o == null && !lua.IsNil(p))
                throw ArgumentError(lua, p, typeof(T).Name);
        }

        public static void pushValue(IntPtr l, int v)
        {
            Lua.FromIntPtr(l).PushInteger(v);
        }

        public static void pushValue(IntPtr l, float v)
        {
            Lua.FromIntPtr(l).PushNumber(v);
        }

        /// <summary>A table with x and y.</summary>
        public static void pushValue(IntPtr l, Vector2 v)
        {
            Lua lua = Lua.FromIntPtr(l);
            lua.NewTable();
            lua.PushNumber(v.x);
            lua.SetField(-2, "x");
            lua.PushNumber(v.y);
            lua.SetField(-2, "y");
        }

        /// <summary>A userdata with the type table of the object's type, or of its nearest registered base type.</summary>
        public static void pushObject(IntPtr l, object o)
        {
            Lua lua = Lua.FromIntPtr(l);
            s_objects.Add(o);
            Marshal.WriteInt32(lua.NewUserData(sizeof(int)), s_objects.Count - 1);
            for (Type type = o.GetType(); type != null; type = type.BaseType)
            {
                if (lua.GetMetaTable(type.Name) == LuaType.Table)
                {
                    lua.SetMetaTable(-2);
                    return;
                }
                lua.Pop(1);
            }
        }

        /// <summary>Opens the type table registered under name, inheriting from the parent's table when there is one.</summary>
        public static void openTypeTable(IntPtr l, string name, string parent)
        {
            Lua lua = Lua.FromIntPtr(l);
            lua.NewMetaTable(name);
            lua.PushCopy(-1);
            lua.SetField(-2, "__index");
            if (lua.GetMetaTable(parent) == LuaType.Table)
                lua.SetMetaTable(-2);
            else
                lua.Pop(1);
        }

        /// <summary>Adds the function to the open type table under its method's name.</summary>
        public static void addMember(IntPtr l, LuaCSFunction function)
        {
            LuaFunction wrapped = new LuaFunction(function);
            s_functions.Add(wrapped);
            Lua lua = Lua.FromIntPtr(l);
            lua.PushCFunction(wrapped);
            lua.SetField(-2, function.Method.Name);
        }

        public static void closeTable(IntPtr l)
        {
            Lua.FromIntPtr(l).Pop(1);
        }
    }
}
