/*
 * GDI constants: PS_SOLID is the solid pen style, and CLR_INVALID is the -1 colour error value.
 */
namespace PritaNix.Interop {
	internal static class GDI {
		public const int PS_SOLID = 0;
		public const int CLR_INVALID = -1;
    }
}
