// Stands in for Rewired.Dev: the attributes on the generated constants (src/RewiredConsts), and
// Rewired's UI namespaces, which the scripts import and don't use.
using System;

namespace Rewired.Dev
{
	[AttributeUsage(AttributeTargets.Field)]
	public class ActionIdFieldInfoAttribute : Attribute
	{
		public string friendlyName;
		public string categoryName;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class PlayerIdFieldInfoAttribute : Attribute
	{
		public string friendlyName;
	}
}

namespace Rewired.UI.ControlMapper
{
	internal static class Unused { }
}

namespace Rewired.Integration.UnityUI
{
	internal static class Unused { }
}
