// Stands in for FullSerializer and ArabicSupport: src/OneSwitchManager.cs imports both namespaces
// and uses nothing from them.
namespace FullSerializer
{
	internal static class Unused { }
}

namespace ArabicSupport
{
	internal static class Unused { }
}
