// Stand-in for SLua's CustomLuaClassAttribute: marks a class to export to Lua. No Lua is here.
using System;

namespace SLua
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
	public class CustomLuaClassAttribute : Attribute
	{
	}
}
