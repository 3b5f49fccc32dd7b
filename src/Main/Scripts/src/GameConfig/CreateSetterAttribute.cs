using System;

namespace GameConfig
{
	// Marks a config row property that the loaders (Lua tables, JsonMapper) set.
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class CreateSetterAttribute : Attribute
	{
	}
}
