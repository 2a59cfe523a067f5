// Stand-in for SLua's attributes: markers with no behaviour; it is not SLua.
using System;

namespace SLua
{
    public class CustomLuaClassAttribute : Attribute
    {
    }

    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
