/*
 * Exposes a ScrollPageTower component to Lua scripts through SLua. Each static function reads the
 * target object from the first Lua stack slot and checks the argument count. It then converts the
 * remaining slots to C# values, calls the matching member and pushes any result back. reg builds
 * the Lua type table that lists these functions, so it must run before Lua code can call them on a
 * ScrollPageTower. Errors do not propagate to Lua: they are logged, and the function returns 0, so
 * the Lua caller gets no values.
 */
using System;
using SLua;
using UnityEngine.Scripting;

[Preserve]
public class Lua_ScrollPageTower_AutoEX : SLua.LuaObject {
	/// <summary>
	/// MonoPInvokeCallback lets this static method be handed to native Lua as a callback under
	/// ahead-of-time compilation. Preserve keeps Unity's code stripping from removing it, since it
	/// is reached only through reg.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[Preserve]
	static public int GetPageCount(IntPtr l) {
		try {
			// The object itself sits in stack slot 1, so subtracting one leaves the number of real
			// arguments. For example, tower:GetPageCount() has a stack top of 1 and an argc of 0.
			// Any other count skips the block and falls to the final return 0, with nothing
			// logged.
			int argc = LuaDLL.lua_gettop (l) - 1;if(argc == 0) {
					ScrollPageTower self=(ScrollPageTower)checkSelf(l);
				if (self == null) 			{
					KEngine.XLog.LogError("GetPageCount:Can't find ScrollPageTower!!!");
					return 0;
				}
					// PageCount is a property on the C# side, but Lua reaches it only through this
					// getter and SetPageCount.
					System.Int32 v=self.PageCount;
					pushValue(l,v);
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
	static public int SetPageCount(IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop (l) - 1;if(argc == 1) {
					ScrollPageTower self=(ScrollPageTower)checkSelf(l);
				if (self == null) 			{
					KEngine.XLog.LogError("SetPageCount:Can't find ScrollPageTower!!!");
					return 0;
				}
					System.Int32 arg0;
					// Slot 2 holds the first real argument, after self in slot 1.
					checkType(l,2,out arg0);
					self.PageCount=arg0;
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
	static public int Init(IntPtr l) {
		try {
			// Init needs exactly four arguments in slots 2 to 5: two integers followed by two
			// floats, passed to self.Init in that order.
			int argc = LuaDLL.lua_gettop (l) - 1;if(argc == 4) {
					ScrollPageTower self=(ScrollPageTower)checkSelf(l);
				if (self == null) 			{
					KEngine.XLog.LogError("Init:Can't find ScrollPageTower!!!");
					return 0;
				}
					System.Int32 arg0;
					checkType(l,2,out arg0);
					System.Int32 arg1;
					checkType(l,3,out arg1);
					System.Single arg2;
					checkType(l,4,out arg2);
					System.Single arg3;
					checkType(l,5,out arg3);
					self.Init(arg0,arg1,arg2,arg3);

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
	static public int GetCurrentPageIndex(IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop (l) - 1;if(argc == 0) {
					ScrollPageTower self=(ScrollPageTower)checkSelf(l);
				if (self == null) 			{
					KEngine.XLog.LogError("GetCurrentPageIndex:Can't find ScrollPageTower!!!");
					return 0;
				}
					System.Int32 v=self.GetCurrentPageIndex();
					pushValue(l,v);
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
	static public int GotoPage(IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop (l) - 1;if(argc == 1) {
					ScrollPageTower self=(ScrollPageTower)checkSelf(l);
				if (self == null) 			{
					KEngine.XLog.LogError("GotoPage:Can't find ScrollPageTower!!!");
					return 0;
				}
					System.Int32 arg0;
					checkType(l,2,out arg0);
					// The page index is passed through unchanged, so any range check is left to
					// ScrollPageTower.
					self.GotoPage(arg0);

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
	static public int GotoPageUpdate(IntPtr l) {
		try {
			// Two integers, from slots 2 and 3, are read in order and passed on unchanged.
			int argc = LuaDLL.lua_gettop (l) - 1;if(argc == 2) {
					ScrollPageTower self=(ScrollPageTower)checkSelf(l);
				if (self == null) 			{
					KEngine.XLog.LogError("GotoPageUpdate:Can't find ScrollPageTower!!!");
					return 0;
				}
					System.Int32 arg0;
					checkType(l,2,out arg0);
					System.Int32 arg1;
					checkType(l,3,out arg1);
					self.GotoPageUpdate(arg0,arg1);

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
	static public int GetLocalPositionByIndex(IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop (l) - 1;if(argc == 1) {
					ScrollPageTower self=(ScrollPageTower)checkSelf(l);
				if (self == null) 			{
					KEngine.XLog.LogError("GetLocalPositionByIndex:Can't find ScrollPageTower!!!");
					return 0;
				}
					System.Int32 arg0;
					checkType(l,2,out arg0);
					System.Single v=self.GetLocalPositionByIndex(arg0);
					pushValue(l,v);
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
	static public int SetPageUpdateCallBack(IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop (l) - 1;if(argc == 1) {
					ScrollPageTower self=(ScrollPageTower)checkSelf(l);
				if (self == null) 			{
					KEngine.XLog.LogError("SetPageUpdateCallBack:Can't find ScrollPageTower!!!");
					return 0;
				}
					ScrollPageTower.PageUpdateCallBack arg0;
					// The Lua function in slot 2 is wrapped as a
					// ScrollPageTower.PageUpdateCallBack delegate, so C# code can invoke it later.
					LuaDelegation.checkDelegate(l,2,out arg0);
					self.SetPageUpdateCallBack(arg0);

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
	static public int GetViewSizeDelta(IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop (l) - 1;if(argc == 0) {
					ScrollPageTower self=(ScrollPageTower)checkSelf(l);
				if (self == null) 			{
					KEngine.XLog.LogError("GetViewSizeDelta:Can't find ScrollPageTower!!!");
					return 0;
				}
					UnityEngine.Vector2 v=self.GetViewSizeDelta();
					pushValue(l,v);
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
		// The table is registered under the name "ScrollPageTower", with "MonoBehaviour" named as
		// its base type.
		LuaObject.openTypeTable(l,"ScrollPageTower","MonoBehaviour");
		// Only the functions added between openTypeTable and closeTable become reachable from Lua.
		// A wrapper that is not listed here cannot be called.
		LuaObject.addMember(l,GetPageCount);
		LuaObject.addMember(l,SetPageCount);
		LuaObject.addMember(l,Init);
		LuaObject.addMember(l,GetCurrentPageIndex);
		LuaObject.addMember(l,GotoPage);
		LuaObject.addMember(l,GotoPageUpdate);
		LuaObject.addMember(l,GetLocalPositionByIndex);
		LuaObject.addMember(l,SetPageUpdateCallBack);
		LuaObject.addMember(l,GetViewSizeDelta);
		LuaObject.closeTable(l);
	}
}
