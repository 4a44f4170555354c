/*
 * Bit flags for button bar enabled and checked states, combined with bitwise OR.
 */
using System;
using System.Windows.Forms;
using QTPlugin;

namespace PritaNix {
	[Flags]
	internal enum ButtonBarFlags {
		EnableBack = 0x01,
		EnableFoward = 0x02,
		EnableCloseLeft = 0x04,
		EnableCloseRight = 0x08,
		EnableCloseAllButCurrent = 0x10,
		EnableCloseCurrent = 0x20,
		CheckTopmost = 0x40,
		DisableGoUpOneLevel = 0x80,
		EnableCloseWindow = 0x100,
		EnableNavigationButtons = 0x3,
		/// <summary>
		/// 0x13C is 0x4|0x8|0x10|0x20|0x100, all five close flags.
		/// </summary>
		EnableCloseButtons = 0x13C
	}
}
