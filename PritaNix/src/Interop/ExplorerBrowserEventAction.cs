/*
 * Explorer browser event kinds, numbered implicitly 0 to 2 in declaration order.
 */
namespace PritaNix.Interop  {
	internal enum ExplorerBrowserEventAction {
		GoingBack,
		GoingForward,
		DynamicVerbInvoked,
	}
}
