/*
 * Drag position codes: None is -2 and Near is -1, then Center is 0 and Far is 1 implicitly.
 */
namespace PritaNix.Interop  {
	internal enum DragOverPart {
		None = -2,
		Near = -1,
		Center,
		Far,
	}
}
