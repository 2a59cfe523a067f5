/*
 * Exposes three members of a ScrollViewsTools component to Lua through SLua. Each function takes
 * self from stack slot 1, checks the argument count, converts the arguments and calls the member.
 * reg registers the type table under "ScrollViewsTools" with "UIBehaviour" as its base. Any
 * exception is logged and 0 is returned to Lua.
 */
using System;
using SLua;
using UnityEngine.Scripting;

[Preserve]
public class Lua_ScrollViewsTools_AutoEX : SLua.LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[Preserve]
	static public int Init(IntPtr l) {
		try {
			// Init takes no arguments, so only a bare call with self alone on the stack reaches
			// it.
			int argc = LuaDLL.lua_gettop (l) - 1;if(argc == 0) {
					ScrollViewsTools self=(ScrollViewsTools)checkSelf(l);
				if (self == null) 			{
					KEngine.XLog.LogError("Init:Can't find ScrollViewsTools!!!");
					return 0;
				}
					self.Init();

					return 1;
			}
		}
		catch(Exception e) {
			KEngine.XLog.LogError(e.Message);
			return 0;
		}

		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[Preserve]
	static public int OnInitializePotentialDrag(IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop (l) - 1;if(argc == 1) {
					ScrollViewsTools self=(ScrollViewsTools)checkSelf(l);
				if (self == null) 			{
					KEngine.XLog.LogError("OnInitializePotentialDrag:Can't find ScrollViewsTools!!!");
					return 0;
				}
					UnityEngine.EventSystems.PointerEventData arg0;
					// Slot 2 holds the pointer event passed from Lua, which is handed to the
					// component unchanged.
					checkType(l,2,out arg0);
					self.OnInitializePotentialDrag(arg0);

					return 1;
			}
		}
		catch(Exception e) {
			KEngine.XLog.LogError(e.Message);
			return 0;
		}

		return 0;
	}
	 
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[Preserve]
	static public int OnScroll(IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop (l) - 1;if(argc == 1) {
					ScrollViewsTools self=(ScrollViewsTools)checkSelf(l);
				if (self == null) 			{
					KEngine.XLog.LogError("OnScroll:Can't find ScrollViewsTools!!!");
					return 0;
				}
					UnityEngine.EventSystems.PointerEventData arg0;
					// OnScroll reads its PointerEventData from slot 2 in the same way as
					// OnInitializePotentialDrag.
					checkType(l,2,out arg0);
					self.OnScroll(arg0);

					return 1;
			}
		}
		catch(Exception e) {
			KEngine.XLog.LogError(e.Message);
			return 0;
		}

		return 0;
	}

	[Preserve]
	static public void reg(IntPtr l) {
		LuaObject.openTypeTable(l,"ScrollViewsTools","UIBehaviour");
		// Only these three functions are placed in the Lua table.
		LuaObject.addMember(l,Init);
		LuaObject.addMember(l,OnInitializePotentialDrag);
		LuaObject.addMember(l,OnScroll);
		LuaObject.closeTable(l);
	}
}
