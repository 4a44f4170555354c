/*
 * Combinable flags; All ORs Bottom, Vertical and Horizontal into 7.
 */
using System;

namespace PritaNix {
	[Flags]
	internal enum ResetTimerMode {
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		Bottom = 4,
		All = Bottom | Vertical | Horizontal
	}
}
