/*
 * Translates a scripting command aimed at one window into a CommandInfoBase and runs it through
 * InvokeCore, which forwards it to RemoteObject. It then turns RemoteObject's Return* values into
 * script results: raw ints, strings, bools, arrays, or Tab objects via window.GetTabByID. Menu
 * commands are caught first by ProcessMenuCommand. Commands not listed in the switch go to the
 * base InvokeInternal. Return values are read from RemoteObject right after InvokeCore, so the
 * order of invoke-then-read must be kept. A remote failure that reports an exception string is
 * raised as an Exception.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using ScriptingWindow = PritaNix.Scripting.Window;
namespace PritaNix {
	internal sealed class WindowCommandTranslator : DefaultCommandTranslator {
		public WindowCommandTranslator(ScriptingObject scriptingObject, CommandSite site)
			: base(scriptingObject, site) {
		}

		public object InvokeCommand(ScriptingWindow window, ScriptingCommand command, TargetView targetView, params object[] args) {
			IntPtr hwnd = window.Handle;
			// Menu commands are handled entirely by ProcessMenuCommand and return null without
			// building a CommandInfoBase.
			if(ProcessMenuCommand(command, hwnd, args, targetView)) {
				return null;
			}

			int commandID = (int)command;
			// The command ID is checked before it is used as an index into
			// ScriptingCommandTable.Items.
			ScriptingHelper.AssertCommand(commandID, true);
			CommandInfoBase info = new CommandInfoBase(ScriptingCommandTable.Items[commandID], hwnd, command);
			// Scripting records whether the call came from a script, so downstream handlers can
			// tell script calls apart from other callers.
			info.Scripting = site == CommandSite.Scripting;
			// Only the first four arguments are read; extra ones are ignored. Missing ones stay
			// null and reach EnsureArg, ParseEnum or TargetViewFromArg as null.
			object arg0 = null, arg1 = null, arg2 = null, arg3 = null;
			if(args != null) {
				if(args.Length > 0) arg0 = args[0];
				if(args.Length > 1) arg1 = args[1];
				if(args.Length > 2) arg2 = args[2];
				if(args.Length > 3) arg3 = args[3];
			}

			switch(info.ScriptingCommand) {
				#region undocumented

				case ScriptingCommand.GetExplorer:
					InvokeCore(info);
					// ReturnObject is expected to be an object array here, and only its first
					// element is returned.
					return ((object[])RemoteObject.ReturnObject)[0];

				#endregion
				#region documented

				case ScriptingCommand.CloseWindow:
					InvokeCore(info);
					return null;
				case ScriptingCommand.Maximize:
					InvokeCore(info);
					return null;
				case ScriptingCommand.MaximizeHorizontaly:
					InvokeCore(info);
					return null;
				case ScriptingCommand.Minimize:
					InvokeCore(info);
					return null;
				case ScriptingCommand.MinimizeToTasktray:
					info.Bool = ScriptingHelper.EnsureArg<bool>(arg0);
					InvokeCore(info);
					return null;
				case ScriptingCommand.Restore:
					InvokeCore(info);
					return null;
				case ScriptingCommand.ShrinkToolbar:
					// The Toolbar enum value is passed as an int. The same parsing is used by
					// ExpandToolbar, IsToolbarVisible and ShowToolbar.
					info.Int = (int)ScriptingHelper.ParseEnum<Toolbar>(arg0, true);
					InvokeCore(info);
					return null;
				case ScriptingCommand.ExpandToolbar:
					info.Int = (int)ScriptingHelper.ParseEnum<Toolbar>(arg0, true);
					InvokeCore(info);
					return null;
				case ScriptingCommand.IsToolbarVisible:
					info.Int = (int)ScriptingHelper.ParseEnum<Toolbar>(arg0, true);
					InvokeCore(info);
					return RemoteObject.ReturnBoolean;
				case ScriptingCommand.ShowToolbar:
					info.Int = (int)ScriptingHelper.ParseEnum<Toolbar>(arg0, true);
					info.Bool = ScriptingHelper.EnsureArg<bool>(arg1);
					InvokeCore(info);
					return null;
				case ScriptingCommand.SearchFolder:
					InvokeCore(info);
					// The remote side returns a tab ID, which is turned into a Tab object for the
					// script.
					return window.GetTabByID(RemoteObject.ReturnInt32);
				case ScriptingCommand.MergeAllWindows:
					InvokeCore(info);
					return null;
				case ScriptingCommand.GetTabs:
					// The ScriptingView value parsed from arg0 is cast straight to TargetView,
					// unlike the commands that use TargetViewFromArg with the caller's default.
					info.TargetView = (TargetView)ScriptingHelper.ParseEnum<ScriptingView>(arg0, true);
					InvokeCore(info);
					// return type: int[], (object)int[]
					return RemoteObject.ReturnInt32Array;
				case ScriptingCommand.GetActiveTab:
					info.TargetView = (TargetView)ScriptingHelper.ParseEnum<ScriptingView>(arg0, true);
					InvokeCore(info);
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.GetActiveView:
					InvokeCore(info);
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.GetViewFromID:
					info.Int = ScriptingHelper.EnsureArg<int>(arg0);
					InvokeCore(info);
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.ActivateRecentTab:
					// TargetViewFromArg gets the targetView passed into InvokeCommand as the
					// fallback view, which matters when arg0 is null.
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					// return type: int, Tab
					return window.GetTabByID(RemoteObject.ReturnInt32);
				case ScriptingCommand.UndoClosedTab:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					// return type: int, Tab
					return window.GetTabByID(RemoteObject.ReturnInt32);
				case ScriptingCommand.GetCurrentView:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.GetViewSync:
					InvokeCore(info);
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.SetViewSync:
					info.Int = (int)ScriptingHelper.ParseEnum<ViewSynchronizationLevel>(arg0, true);
					InvokeCore(info);
					// return type: bool
					return true;
				case ScriptingCommand.GetViewPath:
					info.Int = (int)ScriptingHelper.ParseEnum<ScriptingView>(arg0, true);
					InvokeCore(info);
					return RemoteObject.ReturnString;
				case ScriptingCommand.GetFocusedView:
					InvokeCore(info);
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.GetFocusedViewPath:
					InvokeCore(info);
					return RemoteObject.ReturnString;
				case ScriptingCommand.GetOtherView:
					InvokeCore(info);
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.GetOtherViewPath:
					InvokeCore(info);
					return RemoteObject.ReturnString;
				case ScriptingCommand.GetSearchText:
					InvokeCore(info);
					return RemoteObject.ReturnString;
				case ScriptingCommand.ToggleTabBarUpDown:
					InvokeCore(info);
					return RemoteObject.ReturnBoolean;
				case ScriptingCommand.SetClipboardAllTabPaths:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.SetClipboardSelectionPaths:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.SetClipboardSelectionNames:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.SetClipboardCurrentPath:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.SetClipboardCurrentName:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.SetClipboardSelectionHashes:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.PasteInto:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.GoBack:
					info.Int = ScriptingHelper.EnsureArg<int>(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.GoBackToFirst:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.GoForward:
					info.Int = ScriptingHelper.EnsureArg<int>(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.GoForwardToLast:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.GoUpOneLevel:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.OpenInPlace:
					// The path is resolved to a ShellItem, which is disposed at the end of the
					// block. If it is not available, nothing is invoked and null is returned.
					// IgnoreModKeys is set so the navigation does not depend on held modifier
					// keys.
					using(var shItem = new ShellItem(ScriptingHelper.EnsureArg<string>(arg0))) {
						if(shItem.Available) {
							info.IDL = shItem.IDL;
							info.Options |= BarCommandOptions.IgnoreModKeys;
							info.TargetView = window.TargetViewFromArg(arg1, targetView);
							InvokeCore(info);
						}
					}
					return null;
				case ScriptingCommand.ShowRenameDialog:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.SetActiveTab:
					info.Int = makeIDFromArg(arg0);
					InvokeCore(info);
					return window.GetTabByID(RemoteObject.ReturnInt32);
				case ScriptingCommand.NewTab:
					// arg0 can be a collection of paths or a single path. A non-null IDL list with
					// entries switches the command to BarCommand.NewTabs. A non-null but empty
					// list returns null without invoking. A null list falls back to reading arg0
					// as one path string.
					var IDLs = ScriptingHelper.ExtractQCollectionToIDLists(arg0);
					if(ScriptingHelper.EnsureArg<bool>(arg1)) {
						// A true arg1 opens the tab without activating it. IgnoreModKeys is always
						// added on top.
						info.Options |= BarCommandOptions.NoActivate;
					}
					info.Options |= BarCommandOptions.IgnoreModKeys;
					info.TargetView = window.TargetViewFromArg(arg2, targetView);
					if(IDLs != null) {
						if(IDLs.Count > 0) {
							info.Command = BarCommand.NewTabs;
							info.IDLs = IDLs;
							InvokeCore(info);
							return window.GetTabByID(RemoteObject.ReturnInt32);
						}
					} else {
						using(var shItem = new ShellItem(ScriptingHelper.EnsureArg<string>(arg0))) {
							if(shItem.Available) {
								info.IDL = shItem.IDL;
								InvokeCore(info);
								return window.GetTabByID(RemoteObject.ReturnInt32);
							}
						}
					}
					return null;
				case ScriptingCommand.NewTabAt:
					using(var shItem = new ShellItem(ScriptingHelper.EnsureArg<string>(arg0))) {
						if(shItem.Available) {
							info.IDL = shItem.IDL;
							// A null position becomes -1. Unlike NewTab, Options is replaced
							// outright by the parsed arg2 rather than OR'd, and the raw int ID is
							// returned instead of a Tab.
							if(ScriptingHelper.IsArgNull(arg1)) {
								info.Int = -1;
							} else {
								info.Int = ScriptingHelper.EnsureArg<int>(arg1);
							}
							info.Options = ScriptingHelper.ParseEnum<BarCommandOptions>(arg2, true);
							info.TargetView = (TargetView)ScriptingHelper.ParseEnum<ScriptingView>(arg3, true);
							InvokeCore(info);
							return RemoteObject.ReturnInt32;
						}
					}
					return null;
				case ScriptingCommand.NewWindow:
					// Opening a window goes through a fresh Scripting instance rather than the
					// remote window command, with the view resolved against this window's default.
					Scripting S = new Scripting();
					return S.OpenWindow(arg0, window.TargetViewFromArg(arg1, targetView));
				case ScriptingCommand.CloneTab:
					info.Int = makeIDFromArg(arg0);
					info.Bool = ScriptingHelper.EnsureArg<bool>(arg1);
					if(info.Int == -1) {
						info.TargetView = window.TargetViewFromArg(null, targetView);
					}
					InvokeCore(info);
					return window.GetTabByID(RemoteObject.ReturnInt32);
				case ScriptingCommand.BrowseFolder:
					// The command runs even when the path does not resolve. In that case info.IDL
					// is simply left unset.
					using(var shItem = new ShellItem(ScriptingHelper.EnsureArg<string>(arg0))) {
						if(shItem.Available) {
							info.IDL = shItem.IDL;
						}
						info.TargetView = window.TargetViewFromArg(arg1, targetView);
						InvokeCore(info);
						return window.GetTabByID(RemoteObject.ReturnInt32);
					}
				case ScriptingCommand.BrowseFolderAndOpenNew:
					Scripting S2 = new Scripting();
					return S2.InvokeCommand(ScriptingCommand.BrowseFolderAndOpenNew, arg0,
						window.TargetViewFromArg(arg1, targetView));
				case ScriptingCommand.Group:
					Scripting S3 = new Scripting();
					// A true arg1 opens the group in a new window. Otherwise the group opens in
					// the current one.
					if(ScriptingHelper.EnsureArg<bool>(arg1)) {
						return S3.OpenGroupWindow(arg0, window.TargetViewFromArg(arg2, targetView));
					} else {
						return S3.OpenGroup(arg0, window.TargetViewFromArg(arg2, targetView));
					}
				case ScriptingCommand.ActivateTabByIndex:
					info.Int = ScriptingHelper.EnsureArg<int>(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return window.GetTabByID(RemoteObject.ReturnInt32);
				case ScriptingCommand.SwapTabs:
					// arg0 only picks which of two fixed codes is sent in Int; CloseLeftRight
					// below works the same way.
					info.Int = ScriptingHelper.EnsureArg<bool>(arg0) ? 0x10001 : 0x10000;
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.CloseLeftRight:
					info.Int = ScriptingHelper.EnsureArg<bool>(arg0) ? 0x10007 : 0x10008;
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.CloseTab:
					info.Int = makeIDFromArg(arg0);
					if(info.Int == -1) {
						// When the tab ID comes back as -1, the view is resolved from the caller's
						// default targetView (arg null). The same pattern is used by CloneTab,
						// GetItemsCount, CloseAllButOne, LockTab, IsTabLocked, DeleteTab,
						// ClipboardTab, CreateGroupFromTab, CreateLibraryFromTab and RenameTab.
						info.TargetView = window.TargetViewFromArg(null, targetView);
					}
					InvokeCore(info);
					// return type: int
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.GetItemsCount:
					info.Int = makeIDFromArg(arg0);
					if(info.Int == -1) {
						info.TargetView = window.TargetViewFromArg(null, targetView);
					}
					InvokeCore(info);
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.GoBackTab:
				case ScriptingCommand.GoForwardTab:
					info.Int = makeIDFromArg(arg0);
					InvokeCore(info);
					return RemoteObject.ReturnBoolean;
				case ScriptingCommand.CloseAllButOne:
					info.Int = makeIDFromArg(arg0);
					if(info.Int == -1) {
						info.TargetView = window.TargetViewFromArg(null, targetView);
					}
					InvokeCore(info);
					// return type: bool
					return RemoteObject.ReturnBoolean;
				case ScriptingCommand.LockTab:
					info.Int = makeIDFromArg(arg0);
					info.Bool = ScriptingHelper.EnsureArg<bool>(arg1);
					if(info.Int == -1) {
						info.TargetView = window.TargetViewFromArg(null, targetView);
					}
					InvokeCore(info);
					return null;
				case ScriptingCommand.IsTabLocked:
					info.Int = makeIDFromArg(arg0);
					if(info.Int == -1) {
						info.TargetView = window.TargetViewFromArg(null, targetView);
					}
					InvokeCore(info);
					// A ReturnInt32 of 0 means the boolean answer is valid. Any other value makes
					// the command return null.
					return (RemoteObject.ReturnInt32 == 0) ? RemoteObject.ReturnBoolean : null;
				case ScriptingCommand.DeleteTab:
					info.Int = makeIDFromArg(arg0);
					info.Bool = ScriptingHelper.EnsureArg<bool>(arg1);
					if(info.Int == -1) {
						info.TargetView = window.TargetViewFromArg(null, targetView);
					}
					InvokeCore(info);
					return null;
				case ScriptingCommand.ClipboardTab:
					info.Int = makeIDFromArg(arg0);
					info.Bool = ScriptingHelper.EnsureArg<bool>(arg1);
					if(info.Int == -1) {
						info.TargetView = window.TargetViewFromArg(null, targetView);
					}
					InvokeCore(info);
					return null;
				case ScriptingCommand.GetTabText:
					info.Int = makeIDFromArg(arg0);
					InvokeCore(info);
					// return type: string
					return RemoteObject.ReturnString;
				case ScriptingCommand.GetTabPath:
					info.Int = makeIDFromArg(arg0);
					InvokeCore(info);
					return RemoteObject.ReturnString;
				case ScriptingCommand.GetSelectionForTab:
					info.Int = ScriptingHelper.EnsureArg<int>(arg0);
					InvokeCore(info);
					// return type: string[]
					return RemoteObject.ReturnStringArray;
				case ScriptingCommand.SetSelectionForTab:
					info.Int = ScriptingHelper.EnsureArg<int>(arg0);
					// EnsureArg<string[]> is used here, unlike the file commands that build arrays
					// with MakeStringArrayFromArg.
					info.Strs = ScriptingHelper.EnsureArg<string[]>(arg1);
					InvokeCore(info);
					return null;
				case ScriptingCommand.GetSelectionFoldersForTab:
					info.Ints = new int[] {
						ScriptingHelper.EnsureArg<int>(arg0),
						ScriptingHelper.EnsureArg<int>(arg1)
					};
					InvokeCore(info);
					return RemoteObject.ReturnStringArray;
				case ScriptingCommand.NavigateTabTo:
					info.Int = ScriptingHelper.EnsureArg<int>(arg0);
					// arg1 must be a non-empty string, or false is returned without invoking. A
					// path that does not resolve still invokes, with IDL unset. expandTree
					// defaults to true when arg2 is null.
					string path = arg1 as string;
					if(!string.IsNullOrEmpty(path)) {
						using(var shItem = new ShellItem(path)) {
							if(shItem.Available) {
								info.IDL = shItem.IDL;
							}
						}
						bool expandTree = true;
						if(!ScriptingHelper.IsArgNull(arg2)) {
							expandTree = ScriptingHelper.EnsureArg<bool>(arg2);
						}
						info.Bool = expandTree;
						InvokeCore(info);
						return RemoteObject.ReturnBoolean;
					}
					return false;
				case ScriptingCommand.RestoreTabs:
					InvokeCore(info);
					return window.GetTabByID(RemoteObject.ReturnInt32);
				case ScriptingCommand.CopyToTab:
					info.Int = makeIDFromArg(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					info.Ints = new int[] {
						(int)ScriptingHelper.ParseEnum<FileOperationOptions>(arg2, true)
					};
					InvokeCore(info);
					return null;
				// Unlike CopyToTab, no FileOperationOptions are passed for moves, links, or the
				// From-folder commands below.
				case ScriptingCommand.MoveToTab:
					info.Int = makeIDFromArg(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.CreateLinkInTab:
					info.Int = makeIDFromArg(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.CopyFromFolder:
					info.Int = makeIDFromArg(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.MoveFromFolder:
					info.Int = makeIDFromArg(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.LinkFromFolder:
					info.Int = makeIDFromArg(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.CreateGroupFromTab:
					info.Int = makeIDFromArg(arg0);
					info.Str = ScriptingHelper.EnsureArg<string>(arg1);
					info.Bool = ScriptingHelper.EnsureArg<bool>(arg2);
					if(info.Int == -1) {
						info.TargetView = window.TargetViewFromArg(null, targetView);
					}
					InvokeCore(info);
					return RemoteObject.ReturnString;
				case ScriptingCommand.CreateLibraryFromTab:
					info.Int = makeIDFromArg(arg0);
					info.Str = ScriptingHelper.EnsureArg<string>(arg1);
					info.Bool = ScriptingHelper.EnsureArg<bool>(arg2);
					if(info.Int == -1) {
						info.TargetView = window.TargetViewFromArg(null, targetView);
					}
					InvokeCore(info);
					return RemoteObject.ReturnString;
				case ScriptingCommand.ReplaceByGroup:
					info.Str = ScriptingHelper.EnsureArg<string>(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.CreateNewFolder:
					info.Str = ScriptingHelper.EnsureArg<string>(arg0);
					// Int is 1 when arg1 is true. After the call, Int still being 1 selects
					// returning the new folder's Tab; otherwise the created path string is
					// returned.
					info.Int = ScriptingHelper.EnsureArg<bool>(arg1) ? 1 : 0;
					info.TargetView = window.TargetViewFromArg(arg2, targetView);
					InvokeCore(info);
					if(info.Int == 1) {
						return window.GetTabByID(RemoteObject.ReturnInt32);
					}
					return RemoteObject.ReturnString;
				case ScriptingCommand.CreateNewFile:
					info.Str = ScriptingHelper.EnsureArg<string>(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return RemoteObject.ReturnString;
				case ScriptingCommand.ShowProperties:
					// A string argument is taken as a file path. Anything else is turned into a
					// tab ID, and Str is left unset.
					string fileName = arg0 as string;
					if(fileName != null) {
						info.Str = fileName;
					} else {
						info.Int = makeIDFromArg(arg0);
					}
					InvokeCore(info);
					return null;
				case ScriptingCommand.RenameTab:
					info.Int = makeIDFromArg(arg0);
					info.Str = ScriptingHelper.EnsureArg<string>(arg1);
					if(info.Int == -1) {
						info.TargetView = window.TargetViewFromArg(null, targetView);
					}
					InvokeCore(info);
					// return type: bool
					return true;
				case ScriptingCommand.Search:
					// Search and Filter refuse a null argument outright, rather than passing a
					// null string on.
					if(ScriptingHelper.IsArgNull(arg0)) {
						throw new ArgumentException("The parameter is not valid for the command.");
					}
					info.Str = ScriptingHelper.EnsureArg<string>(arg0);
					InvokeCore(info);
					return null;
				case ScriptingCommand.Filter:
					if(ScriptingHelper.IsArgNull(arg0)) {
						throw new ArgumentException("The parameter is not valid for the command.");
					}
					info.Str = ScriptingHelper.EnsureArg<string>(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.DeleteSelectedFiles:
				case ScriptingCommand.SelectFromCursor:
					info.Bool = ScriptingHelper.EnsureArg<bool>(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.SetCurrentView:
					// Each QFolderViewMode is mapped to its BarCommand, replacing info.Command.
					// Details and any unlisted value both select BarCommand.Details.
					switch(ScriptingHelper.ParseEnum<QFolderViewMode>(arg0, true)) {
						case QFolderViewMode.Content:
							info.Command = BarCommand.Contents;
							break;
						case QFolderViewMode.ExtraLargeIcon:
							info.Command = BarCommand.ExtraLargeIcon;
							break;
						case QFolderViewMode.Icon:
							info.Command = BarCommand.Icon;
							break;
						case QFolderViewMode.LargeIcon:
							info.Command = BarCommand.LargeIcon;
							break;
						case QFolderViewMode.List:
							info.Command = BarCommand.List;
							break;
						case QFolderViewMode.Details:
						default:
							info.Command = BarCommand.Details;
							break;
						case QFolderViewMode.SmallIcon:
							info.Command = BarCommand.SmallIcon;
							break;
						case QFolderViewMode.Tile:
							info.Command = BarCommand.Tiles;
							break;
					}
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.SetFocusTo:
					info.Int = (int)ScriptingHelper.ParseEnum<FocusableWindow>(arg0, true);
					InvokeCore(info);
					return null;
				case ScriptingCommand.SetWindowTopmost:
					info.Bool = ScriptingHelper.EnsureArg<bool>(arg0);
					InvokeCore(info);
					return null;
				case ScriptingCommand.IsWindowTopmost:
					InvokeCore(info);
					return RemoteObject.ReturnBoolean;
				case ScriptingCommand.IsWindowInTasktray:
					InvokeCore(info);
					return RemoteObject.ReturnBoolean;
				case ScriptingCommand.SetWindowTransparency:
					info.Int = ScriptingHelper.EnsureArg<int>(arg0);
					InvokeCore(info);
					return null;
				case ScriptingCommand.WindowState:
					InvokeCore(info);
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.ShowMessageForm:
					info.Str = ScriptingHelper.EnsureArg<string>(arg0);
					info.Ints = new int[] {
						ScriptingHelper.EnsureArg<int>(arg1),
						(int)ScriptingHelper.ParseEnum<MessageBoxIcon>(arg2, true)
					};
					InvokeCore(info);
					return null;
				case ScriptingCommand.MessageBox:
					info.Str = ScriptingHelper.EnsureArg<string>(arg0);
					info.Ints = new int[] {
						(int)ScriptingHelper.ParseEnum<MessageBoxButtons>(arg1, true),
						(int)ScriptingHelper.ParseEnum<MessageBoxIcon>(arg2, true)
					};
					InvokeCore(info);
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.InputBox:
					info.Str = ScriptingHelper.EnsureArg<string>(arg0);
					// The prompt from arg0 goes both into Str and as the first element of Strs,
					// followed by arg1.
					info.Strs = new string[] {
						info.Str,
						ScriptingHelper.EnsureArg<string>(arg1),
					};
					info.Bool = ScriptingHelper.EnsureArg<bool>(arg2);
					InvokeCore(info);
					// return type: string
					return RemoteObject.ReturnString;
				case ScriptingCommand.Sort:
					info.Str = ScriptingHelper.EnsureArg<string>(arg0);
					info.Int = ScriptingHelper.EnsureArg<int>(arg1);
					info.TargetView = window.TargetViewFromArg(arg2, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.GetSort:
					info.Int = ScriptingHelper.EnsureArg<int>(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return RemoteObject.ReturnString;
				case ScriptingCommand.GetSortDirection:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.GetIconSize:
					info.TargetView = window.TargetViewFromArg(arg0, targetView);
					InvokeCore(info);
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.MoveTabToView:
					info.Int = makeIDFromArg(arg0);
					// The view is parsed directly as a TargetView with None as the default. It
					// does not go through TargetViewFromArg, so the caller's targetView is not
					// used.
					info.TargetView = ScriptingHelper.ParseEnum<TargetView>(arg1, TargetView.None, true);
					info.Bool = ScriptingHelper.EnsureArg<bool>(arg2);
					InvokeCore(info);
					return null;
				case ScriptingCommand.OrderTab:
					info.Int = (int)ScriptingHelper.ParseEnum<TabOrdering>(arg0, true);
					if(ScriptingHelper.EnsureArg<bool>(arg1)) {
						// Descending order is sent as the negated value: a parsed ordering of 2
						// with arg1 true sends -2.
						info.Int *= -1;
					}
					info.TargetView = window.TargetViewFromArg(arg2, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.EnsureItemVisible:
					info.Ints = new int[] {
						ScriptingHelper.EnsureArg<int>(arg0),
						8
					};
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.SetExtraViewSize:
					info.Ints = new int[] {
						ScriptingHelper.EnsureArg<int>(arg0),
						ScriptingHelper.EnsureArg<int>(arg1),
						ScriptingHelper.EnsureArg<int>(arg2)
					};
					InvokeCore(info);
					return null;
				case ScriptingCommand.SetIconSize:
					info.Int = ScriptingHelper.EnsureArg<int>(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return true;
				case ScriptingCommand.GetColumnWidth:
					info.Str = ScriptingHelper.EnsureArg<string>(arg0);
					info.TargetView = window.TargetViewFromArg(arg1, targetView);
					InvokeCore(info);
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.SetColumnWidth:
					info.Str = ScriptingHelper.EnsureArg<string>(arg0);
					info.Int = ScriptingHelper.EnsureArg<int>(arg1);
					info.TargetView = window.TargetViewFromArg(arg2, targetView);
					InvokeCore(info);
					return null;
				case ScriptingCommand.ScrollView:
					info.Ints = new int[] {
						(ScriptingHelper.EnsureArg<bool>(arg0)) ? 1 : 0,
						(ScriptingHelper.EnsureArg<bool>(arg1)) ? 1 : 0
					};
					info.TargetView = window.TargetViewFromArg(arg2, targetView);
					InvokeCore(info);
					return RemoteObject.ReturnBoolean;
				case ScriptingCommand.GetWindowDpi:
					// Object is set only when arg0 resolves to a Window. Otherwise the command
					// runs with Object left unset.
					ScriptingWindow W = ScriptingHelper.EnsureArg<ScriptingWindow>(arg0);
					if(W != null) {
						info.Object = W.Handle;
					}
					InvokeCore(info);
					return RemoteObject.ReturnInt32;
				case ScriptingCommand.GetDpiFromPoint:
					int x = ScriptingHelper.EnsureArg<int>(arg0);
					int y = ScriptingHelper.EnsureArg<int>(arg1);
					info.Ints = new int[] { x, y };
					InvokeCore(info);
					return RemoteObject.ReturnInt32;

					#endregion
			}

			// Only commands missing from the switch get here. Unless info is already marked
			// handled, the base InvokeInternal gets the raw args.
			if(info.Handled) {
				return null;
			}
			return InvokeInternal(info, hwnd, args);
		}

		/// <summary>
		/// Handled is set before forwarding. If RemoteObject.InvokeCommand fails and reports an
		/// exception string, it is rethrown. A failure without a string passes silently, and
		/// callers then read whatever Return* values RemoteObject holds.
		/// </summary>
		protected override void InvokeCore(CommandInfoBase info) {
			info.Handled = true;
			if(!RemoteObject.InvokeCommand(info) && (RemoteObject.ExceptionString != null)) {
				throw new Exception(RemoteObject.ExceptionString);
			}
		}
	}
}
