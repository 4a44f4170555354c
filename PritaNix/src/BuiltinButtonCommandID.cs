/*
 * Fixes an integer for each built-in button command; the two drop-downs are negative and Separator
 * is zero.
 */
using System.Windows.Forms;
using QTPlugin;

namespace PritaNix
{
	internal enum BuiltinButtonCommandID
	{
		StopPreviewDropDown = -2,
		NavigationDropDown = -1,
		Separator = 0,
		NavigationBack = 1,
		NavigationForward = 2,
		Group = 3,
		RecentTab = 4,
		AppLauncher = 5,
		NewWindow = 6,
		Clone = 7,
		Lock = 8,
		MicTool = 9,
		WindowTopMost = 10,
		CloseCurrent = 11,
		CloseAllButCurrent = 12,
		CloseWindow = 13,
		CloseLeft = 14,
		CloseRight = 15,
		GoUpOne = 16,
		RefreshBrowser = 17,
		ShellSearch = 18,
		Option = 19,
		RecentFile = 20,
		WindowOpacity = 21,
		StopPreview = 22,
		FilterBox = 23,
		/// <summary>
		/// Max equals FilterBox (23), the highest positive ID, not a separate command.
		/// </summary>
		Max = 23
	}
}
