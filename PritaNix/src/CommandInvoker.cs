/*
 * Turns a configured command button (built-in, group, file or scripting command) into commands
 * sent to its owning window, and hands back whatever value those commands produce. Perform picks a
 * handler from the button type. File and scripting handlers build their arguments through
 * ProcessArguments, which replaces tokens in each argument. That step can run sub-commands or
 * sibling commands through cached invokers, or read data slots, and the result goes back into the
 * argument as text or as a typed object. Script files can be launched and waited on, so that a
 * value stored under their process id can be returned. InvokeNeutral is a static entry point for
 * scripting calls that need no explorer view, such as dialogs, the clipboard, the launcher, config
 * import/export and file operations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
	internal sealed partial class CommandInvoker {
		/// <summary>
		/// Set only when the invoking window is an ExplorerManager; null otherwise, which sends
		/// scripting commands down the desktop path and makes the toolbar-delegated built-ins do
		/// nothing.
		/// </summary>
		private ExplorerManager explorerManager;
		/// <summary>
		/// Receives every CommandInfo built here and supplies the window handle used as the owner
		/// for dialogs and ShellExecute.
		/// </summary>
		private ICommandInvokerWindow commandInvokerWindow;
		/// <summary>
		/// Shared by all argument evaluations of this invoker; ReplaceTokensAndEvaluate refreshes
		/// its user-event and source-tab fields before each Process call.
		/// </summary>
		private TokenReplacer tokenReplacer;
		/// <summary>
		/// View resolved at construction from the command's view and the environment view; it is
		/// also the key this invoker gets in an InvokerCache.
		/// </summary>
		TargetView targetViewInit;
		/// <summary>
		/// Optional originating tab; when present it takes priority for token replacement and
		/// supplies SourceTabID and SourceTabPath.
		/// </summary>
		QTabItem tabSource;

		/// <summary>
		/// The command's view wins unless it is TargetView.None, in which case the environment view
		/// is used; the token replacer is bound to that resolved view unless a source tab is given.
		/// </summary>
		public CommandInvoker(ICommandInvokerWindow commandInvokerWindow, TargetView targetViewCommandInfo, TargetView targetViewEnvironment, QTabItem tabSource = null) {
			this.commandInvokerWindow = commandInvokerWindow;
			// A failed cast leaves explorerManager null rather than throwing, so non-explorer
			// windows are accepted.
			this.explorerManager = commandInvokerWindow as ExplorerManager;
			this.targetViewInit = MakeTargetViewFromCommandAndEnvironment(targetViewCommandInfo, targetViewEnvironment);
			this.tabSource = tabSource;
			// The token replacer reads context from the source tab when there is one, otherwise
			// from the view the window returns for targetViewInit.
			this.tokenReplacer = tabSource != null ? new TokenReplacer(tabSource) : new TokenReplacer(commandInvokerWindow.GetView(targetViewInit));
			this.EnvironmentTargetView = targetViewEnvironment;
		}

		/// <summary>
		/// Copied into the token replacer before each token pass and onto every invoker the cache
		/// creates, so nested sub-commands see the same event data.
		/// </summary>
		public string UserEventDataStr { get; set; }
		public Int32 UserEventDataKey { get; set; }

		/// <summary>
		/// Kept apart from targetViewInit so that per-button TargetView.None values can still fall
		/// back to the caller's environment view.
		/// </summary>
		private TargetView EnvironmentTargetView { get; set; }
		/// <summary>
		/// Instance form of the same rule as MakeTargetViewFromCommandAndEnvironment, with this
		/// invoker's environment view as the fallback.
		/// </summary>
		private TargetView GetTargetViewFromCommandAndEnvironment(CommandButtonInfo cbi) {
			if (cbi.TargetView == TargetView.None) return EnvironmentTargetView;
			else return cbi.TargetView;
		}
		/// <summary>
		/// Example: (None, Second) gives Second, and (Third, Second) gives Third; the command's own
		/// view only yields when it is None.
		/// </summary>
		public static TargetView MakeTargetViewFromCommandAndEnvironment(TargetView tvCommand, TargetView tvEnvironment) {
			if (tvCommand == TargetView.None) return tvEnvironment;
			else return tvCommand;
		}

		/// <summary>
		/// A path counts as a script when its extension's association string mentions one of three
		/// script hosts, or when the extension appears in the registry-derived ScriptEngine list.
		/// </summary>
		private static bool IsPathScriptingFile(string path) {
			var ext = PathString.GetExtension(path);
			var assocStr = PathString.GetAssocString(ext).ToLower();
			// The association string is lowercased first, so the host-name checks are
			// case-insensitive.
			if (assocStr.IndexOf("wscript.exe") != -1 ||
				assocStr.IndexOf("cscript.exe") != -1 ||
				assocStr.IndexOf("powershell.exe") != -1)
				return true;

			// The extension from the path is compared without regard to case against the cached
			// lowercase list, so ".VBS" matches ".vbs".
			return getActiveScriptExtensions().Any(e => e.Equals(ext, StringComparison.OrdinalIgnoreCase));
		}
		/// <summary>
		/// Builds the list once and caches it in a static field for the process lifetime; later
		/// calls return the cached list even if the registry changes.
		/// </summary>
		private static IList<string> getActiveScriptExtensions() {
			if (activeScriptExtensios == null) {
				try {
					var list = new List<string>();
					// Enumerates every top-level HKEY_CLASSES_ROOT key; only names starting with a
					// dot (file extensions) are examined.
					var keyNames = Registry.ClassesRoot.GetSubKeyNames();
					foreach (string str in keyNames) {
						if (str.StartsWith(".")) {
							try {
								using (var key = Registry.ClassesRoot.OpenSubKey(str)) {
									// The default value of an extension key names its class; an
									// empty or missing value skips the extension.
									var subStr = key.GetValue(string.Empty, null) as string;
									if (!string.IsNullOrEmpty(subStr)) {
										// An extension qualifies when its class key has a
										// ScriptEngine subkey; only the presence of the subkey
										// matters, not its contents.
										using (var subKey = Registry.ClassesRoot.OpenSubKey(subStr + "\\ScriptEngine")) {
											if (subKey != null) {
												list.Add(str.ToLower());
											}
										}
									}
								}
							}
							catch (Exception ex) {
								// A failure on one extension shows its message and the scan moves
								// on to the next key instead of aborting.
								System.Windows.Forms.MessageBox.Show(ex.Message);
							}
						}
					}
					// Assigned only after the whole scan finishes; an exception in the outer
					// enumeration leaves the field null, and the fallback below handles that.
					activeScriptExtensios = list;
				}
				catch { }
				// With no scan result or an empty one, three common script extensions are used, so
				// the cache is never left empty.
				if (activeScriptExtensios == null || activeScriptExtensios.Count == 0) {
					activeScriptExtensios = new List<string>(new string[] { ".js", ".vbs", ".ps1" });
				}
			}
			return activeScriptExtensios;
		}
		/// <summary>
		/// Static cache filled lazily by getActiveScriptExtensions.
		/// </summary>
		private static IList<string> activeScriptExtensios;

		/// <summary>
		/// Created lazily by the first sub- or sibling-command evaluation and passed on to every
		/// invoker the cache creates, so the whole evaluation tree shares one cache.
		/// </summary>
		private InvokerCache InvokerCacheInstance { get; set; }
		/// <summary>
		/// Maps resolved target views to invokers, so nested commands aimed at another view get an
		/// invoker whose token replacer is bound to that view, reused across lookups.
		/// </summary>
		private sealed class InvokerCache {
			IDictionary<TargetView, CommandInvoker> dic;
			CommandInvoker initInvoker;
			public InvokerCache(CommandInvoker initInvoker) {
				this.initInvoker = initInvoker;
				this.dic = new Dictionary<TargetView, CommandInvoker>();
				// The root invoker is registered under its own view so that lookups for that view
				// return it rather than a copy.
				this.dic[this.initInvoker.targetViewInit] = initInvoker;
			}
			/// <summary>
			/// Resolves the requested view against the root's environment view before lookup, so
			/// None and the environment view share one entry.
			/// </summary>
			public CommandInvoker Get(TargetView targetViewCommand) {
				// Example: with the root's environment view Second, Get(None) and Get(Second) both
				// resolve to Second and return the same invoker.
				targetViewCommand = CommandInvoker.MakeTargetViewFromCommandAndEnvironment(targetViewCommand, this.initInvoker.EnvironmentTargetView);
				CommandInvoker value;
				if (this.dic.TryGetValue(targetViewCommand, out value)) return value;

				// New invokers inherit the root's window, environment view, source tab and
				// user-event data, and point back at this cache so their own nested calls reuse
				// it.
				value = new CommandInvoker(
					initInvoker.commandInvokerWindow,
					targetViewCommand,
					initInvoker.EnvironmentTargetView,
					initInvoker.tabSource) { UserEventDataKey = initInvoker.UserEventDataKey, UserEventDataStr = initInvoker.UserEventDataStr, InvokerCacheInstance = this };
				this.dic[targetViewCommand] = value;

				return value;
			}
		}

		/// <summary>
		/// Dispatches on the button type; every handler returns its command's value or null, and an
		/// unknown type returns null.
		/// </summary>
		public object Perform(CommandButtonInfo cbi, bool fInvokedByKeyShortcut,
			PopupMenuCommand menuCommand = PopupMenuCommand.Min,
			System.Windows.Forms.MouseButtons mouseButton = System.Windows.Forms.MouseButtons.Left) {
			switch (cbi.Type) {
				case CommandType.BuiltIn:
					return PerformBuiltinCommand(cbi, fInvokedByKeyShortcut);
				case CommandType.Group:
					return PerformGroupCommand(cbi, fInvokedByKeyShortcut, mouseButton, menuCommand);
				case CommandType.File:
					return PerformFileCommand(cbi, fInvokedByKeyShortcut, mouseButton, menuCommand);
				case CommandType.ScriptingCommand:
					return PerformScriptingCommand(cbi, fInvokedByKeyShortcut, mouseButton, menuCommand);
				default:
					return null;
			}
		}


		#region "PerformCommand"

		/// <summary>
		/// Maps a built-in button to one BarCommand and invokes it on the resolved view;
		/// toolbar-menu built-ins are instead clicked through the first visible command control
		/// owner.
		/// </summary>
		private object PerformBuiltinCommand(CommandButtonInfo cbi, bool fKey) {
			CommandInfo info = null;
			switch ((BuiltinCommandID)cbi.CommandID) {
				case BuiltinCommandID.NavigationBack:
					info = new CommandInfo(BarCommand.GoBack);
					break;
				case BuiltinCommandID.NavigationForward:
					info = new CommandInfo(BarCommand.GoForward);
					break;
				case BuiltinCommandID.NewWindow:
					info = new CommandInfo(BarCommand.NewWindow);
					break;
				case BuiltinCommandID.Clone:
					// Clone, Lock and the close commands act on tabs relative to the current one,
					// selected by the BarCommandArg value.
					info = new CommandInfo(BarCommand.CloneTab, BarCommandArg.Current, 0);
					// A keyboard shortcut already carries modifier keys, so they are not
					// reinterpreted as clone options.
					if(fKey) info.Options |= BarCommandOptions.IgnoreModKeys;
					break;
				case BuiltinCommandID.Lock:
					info = new CommandInfo(BarCommand.ToggleLockTab, BarCommandArg.Current, 0);
					break;
				case BuiltinCommandID.WindowTopMost:
					info = new CommandInfo(BarCommand.ToggleTopmost);
					break;
				case BuiltinCommandID.CloseCurrent:
					info = new CommandInfo(BarCommand.CloseTab, BarCommandArg.Current, 0);
					break;
				case BuiltinCommandID.CloseAllButCurrent:
					info = new CommandInfo(BarCommand.CloseTab, BarCommandArg.AllButCurrent, 0);
					break;
				case BuiltinCommandID.CloseWindow:
					info = new CommandInfo(BarCommand.CloseWindow);
					break;
				case BuiltinCommandID.CloseLeft:
					info = new CommandInfo(BarCommand.CloseTab, BarCommandArg.Left, 0);
					break;
				case BuiltinCommandID.CloseRight:
					info = new CommandInfo(BarCommand.CloseTab, BarCommandArg.Right, 0);
					break;
				case BuiltinCommandID.GoUpOne:
					info = new CommandInfo(BarCommand.GoUpOneLevel);
					break;
				case BuiltinCommandID.RefreshBrowser:
					info = new CommandInfo(BarCommand.ViewRefresh);
					break;
				case BuiltinCommandID.ShellSearch:
					// Only Ctrl held alone, not Ctrl with Shift or Alt, adds
					// BarCommandOptions.New; the equality test is exact.
					info = new CommandInfo(BarCommand.OpenSearchFolder, 0, System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control ? BarCommandOptions.New : 0);
					break;
				case BuiltinCommandID.Option:
					info = new CommandInfo(BarCommand.GlobalOption, -1, 0);
					break;
				case BuiltinCommandID.StopPreview:
					info = new CommandInfo(BarCommand.PreviewStopFor);
					// Sends the opposite of the stored PreviewStop setting, making the button a
					// toggle.
					info.Bool = !Config.Bool(Scts.PreviewStop);
					break;
				case BuiltinCommandID.Group:
				case BuiltinCommandID.RecentTab:
				case BuiltinCommandID.AppLauncher:
				case BuiltinCommandID.MiscTool:
				case BuiltinCommandID.RecentFile:
					// These IDs open their own toolbar menus, so the click is delegated by button
					// ID; without an ExplorerManager nothing happens, and null is returned in both
					// cases.
					explorerManager?.Toolbars.FirstVisibleCommandControlOwner(cco => cco.PerformClickFromID(cbi.ID));
					return null;
			}
			// Unlisted IDs leave info null and fall through to return null without invoking
			// anything.
			if (info != null) {
				info.TargetView = GetTargetViewFromCommandAndEnvironment(cbi);
				// ShellSearch always runs in the default view, overriding any view set on the
				// button or the environment.
				if (cbi.BuiltinCommand == BuiltinCommandID.ShellSearch) {
					info.TargetView = TargetView.Default;
				}
				if (commandInvokerWindow.InvokeCommand(info)) {
					return info.MakeReturnValue();
				}
			}
			return null;
		}

		/// <summary>
		/// Opens a file or folder button: menu commands take priority, folders are routed to tabs
		/// or windows, script files may be waited on for a return value, and anything else is
		/// launched through the window.
		/// </summary>
		private object PerformFileCommand(CommandButtonInfo cbi, bool fKey,
			System.Windows.Forms.MouseButtons mouseButton, PopupMenuCommand menuCommand) {

			var targetViewEnvironment = GetTargetViewFromCommandAndEnvironment(cbi);
			object retVal = null;
			// check if file exist
			using (var si = cbi.CreateShellItemSimpleOnFail(commandInvokerWindow.CommandWindowHandle, ResolveOption.ModalUI, cbi.ResolutionTimeout)) {
				// The item is resolved with modal UI and the button's timeout; an unavailable item
				// ends in the file-not-found dialog below.
				if (si.Available) {
					// OpenParent opens the item's containing folder in a new tab, focusing the
					// list view first so the tab lands in the intended view.
					if (menuCommand == PopupMenuCommand.OpenParent) {
						using (var parentItem = si.Parent) {
							commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.FocusListView) { TargetView = targetViewEnvironment });
							// A keyboard invocation without UseModifierKeys opens the parent tab
							// without activating it.
							retVal = InvokeCommandAndReturn(new CommandInfo(BarCommand.NewTab, parentItem.IDL, fKey && !cbi.UseModifierKeys ? BarCommandOptions.NoActivate : 0, 0, CommandReturnType.Int) { TargetView = targetViewEnvironment });
						}
					} else if (menuCommand == PopupMenuCommand.OpenNewWindow) {
						// OpenNewWindow ignores modifier keys and returns the object result of the
						// NewWindow command.
						retVal = InvokeCommandAndReturn(new CommandInfo(BarCommand.NewWindow, si.IDL, BarCommandOptions.IgnoreModKeys, 0, CommandReturnType.Object) { TargetView = targetViewEnvironment });
					} else if (si.IsFolder && cbi.FileAction != CommandFileAction.ShellExecute) {
						// Folders reach here only when FileAction is not ShellExecute; that
						// setting sends folders down the launch path like ordinary files.
						if (menuCommand == PopupMenuCommand.OpenInPlace) {
							commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.FocusListView) { TargetView = targetViewEnvironment });
							commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.OpenInPlace, si.IDL, 0, 0, CommandReturnType.None) { TargetView = targetViewEnvironment });
						} else if (menuCommand == PopupMenuCommand.OpenBackground) {
							commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.FocusListView) { TargetView = targetViewEnvironment });
							retVal = InvokeCommandAndReturn(new CommandInfo(BarCommand.NewTab, si.IDL, BarCommandOptions.NoActivate | BarCommandOptions.IgnoreModKeys, 0, CommandReturnType.Int) { TargetView = targetViewEnvironment });
						} else {
							// The action starts at 0; when the call is not InvokedAsRoot and
							// FileAction is Default it stays 0, and the action switch below runs
							// no branch.
							var mouseCommand = 0;
							// For a root invocation the mouse button and keyboard flag choose an
							// interactive action; second, third and priority view variants are
							// reduced to plain tab actions plus a target view.
							if (menuCommand == PopupMenuCommand.InvokedAsRoot) {
								mouseCommand = UserEvents.GetInteractiveValueFrom(mouseButton, UserEvents.CommandButtonClick, UserEvents.CommandButtonMiddleClick, null, null, false, fKey);
								switch (mouseCommand) {
									case UserEvents.SecondView: mouseCommand = UserEvents.NewTab; targetViewEnvironment = TargetView.Second; break;
									case UserEvents.SecondViewBG: mouseCommand = UserEvents.NewTabBG; targetViewEnvironment = TargetView.Second; break;
									case UserEvents.SecondViewInPlace: mouseCommand = UserEvents.InPlace; targetViewEnvironment = TargetView.Second; break;
									case UserEvents.ThirdView: mouseCommand = UserEvents.NewTab; targetViewEnvironment = TargetView.Third; break;
									case UserEvents.ThirdViewBG: mouseCommand = UserEvents.NewTabBG; targetViewEnvironment = TargetView.Third; break;
									case UserEvents.ThirdViewInPlace: mouseCommand = UserEvents.InPlace; targetViewEnvironment = TargetView.Third; break;
									case UserEvents.PriorityView: mouseCommand = UserEvents.NewTab; targetViewEnvironment = TargetView.Priority; break;
									case UserEvents.PriorityViewBG: mouseCommand = UserEvents.NewTabBG; targetViewEnvironment = TargetView.Priority; break;
									case UserEvents.PriorityViewInPlace: mouseCommand = UserEvents.InPlace; targetViewEnvironment = TargetView.Priority; break;
								}
							}
							// A configured FileAction replaces whatever the click chose, including
							// the target view; Default keeps the click result.
							switch (cbi.FileAction) {
								case CommandFileAction.NewTab: mouseCommand = UserEvents.NewTab; break;
								case CommandFileAction.NewTabBackground: mouseCommand = UserEvents.NewTabBG; break;
								case CommandFileAction.InPlace: mouseCommand = UserEvents.InPlace; break;
								case CommandFileAction.NewWindow: mouseCommand = UserEvents.NewWindow; break;

								case CommandFileAction.NewTabIn2ndView: mouseCommand = UserEvents.NewTab; targetViewEnvironment = TargetView.Second; break;
								case CommandFileAction.NewTabBackgroundIn2ndView: mouseCommand = UserEvents.NewTabBG; targetViewEnvironment = TargetView.Second; break;
								case CommandFileAction.InPlaceIn2ndView: mouseCommand = UserEvents.InPlace; targetViewEnvironment = TargetView.Second; break;

								case CommandFileAction.NewTabIn3rdView: mouseCommand = UserEvents.NewTab; targetViewEnvironment = TargetView.Third; break;
								case CommandFileAction.NewTabBackgroundIn3rdView: mouseCommand = UserEvents.NewTabBG; targetViewEnvironment = TargetView.Third; break;
								case CommandFileAction.InPlaceIn3rdView: mouseCommand = UserEvents.InPlace; targetViewEnvironment = TargetView.Third; break;

                                case CommandFileAction.NewTabInPriorityView: mouseCommand = UserEvents.NewTab; targetViewEnvironment = TargetView.Priority; break;
                                case CommandFileAction.NewTabBackgroundInPriorityView: mouseCommand = UserEvents.NewTabBG; targetViewEnvironment = TargetView.Priority; break;
                                case CommandFileAction.InPlaceInPriorityView: mouseCommand = UserEvents.InPlace; targetViewEnvironment = TargetView.Priority; break;

                                case CommandFileAction.Default: break;
							}
							// NewTab and InPlace focus the list view first; NewTabBG does not, so
							// a background tab leaves focus where it was.
							switch (mouseCommand) {
								case UserEvents.NewTab:
									commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.FocusListView) { TargetView = targetViewEnvironment });
									retVal = InvokeCommandAndReturn(new CommandInfo(BarCommand.NewTab, si.IDL, BarCommandOptions.IgnoreModKeys, 0, CommandReturnType.Int) { TargetView = targetViewEnvironment });
									break;
								case UserEvents.NewTabBG:
									retVal = InvokeCommandAndReturn(new CommandInfo(BarCommand.NewTab, si.IDL, BarCommandOptions.NoActivate | BarCommandOptions.IgnoreModKeys, 0, CommandReturnType.Int) { TargetView = targetViewEnvironment });
									break;
								case UserEvents.InPlace:
									commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.FocusListView) { TargetView = targetViewEnvironment });
									commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.OpenInPlace, si.IDL, 0, 0, CommandReturnType.None) { TargetView = targetViewEnvironment });
									break;
								case UserEvents.NewWindow:
									// NewWindow, ShowProperties and ClipboardPath are sent without
									// a TargetView, unlike the tab actions.
									commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.NewWindow, si.IDL, 0, 0, CommandReturnType.None));
									break;
								case UserEvents.ShowProperty:
									commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.ShowProperties, si.IDL, 0, 0, CommandReturnType.None));
									break;
								case UserEvents.ClipboardPath:
									retVal = InvokeCommandAndReturn(new CommandInfo(BarCommand.ClipboardPath, si.IDL, 0, 0, CommandReturnType.Str));
									break;
							}
						}
					} else if (IsPathScriptingFile(si.Path) && !cbi.NoWaitForReturnValue && cbi.MaxWaitForReturnValue > 0) {
						// Reached only for script files whose button waits for a return value with
						// a positive maximum wait; the arguments are turned into strings first.
						var args = this.ProcessArguments(cbi, fKey, true) as string[];
						retVal = PerformScriptingFileAndReturn(si, args, cbi.MaxWaitForReturnValue);
					}
					else {
						// The default path launches by ID list, passing string arguments, the
						// button's verb and the window size converted for the window.
						commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.LaunchApplicationByIDL, si.IDL, 0, 0, CommandReturnType.None) {
							Strs = this.ProcessArguments(cbi, fKey, true) as string[],
							Str = cbi.Verb,
							Int = (int)CommandButtonInfo.windowSizeFromOpton(cbi.WindowSize),
						});
					}
				} else {
					// The dialog names the file by the file name from Path, or by the display text
					// when Path is empty.
					string filename = !string.IsNullOrEmpty(cbi.Path) ? PathString.GetFileName(cbi.Path) : cbi.DisplayText;
					ErrorDialog.Show(ErrorKind.FileNotFound, commandInvokerWindow.CommandWindowHandle, filename, null, cbi.Path);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Launches a script through ShellExecuteEx, keeps a process handle, pumps messages while
		/// waiting, and on normal exit returns the value stored for that process id; null on
		/// failure or timeout.
		/// </summary>
		private unsafe object PerformScriptingFileAndReturn(ShellItem si, string[] args, int msecTimeOut) {
			string param= null;
			string dir = null;
			// The first argument is the parameter string and the second, unquoted, is the working
			// directory; further arguments are not used.
			if (args != null && args.Length > 0) {
				param = args[0];
				if (args.Length > 1) dir = PathString.Unquote(args[1]);
			}
			// cbSize must be set to the structure size before the call; IDLIST makes the shell
			// read lpIDList, and NOCLOSEPROCESS returns a process handle to wait on.
			var shInfo = new SHELLEXECUTEINFO();
			shInfo.cbSize = Marshal.SizeOf(shInfo);
			shInfo.nShow = SHOWWINDOW.SHOWNORMAL;
			shInfo.fMask = SEEMASK.IDLIST | SEEMASK.NOCLOSEPROCESS;
			shInfo.hwnd = this.commandInvokerWindow.CommandWindowHandle;
			// The shell item cast to IntPtr supplies the ID list that the IDLIST mask tells the
			// shell to use.
			shInfo.lpIDList = (IntPtr)si;
			if (!string.IsNullOrEmpty(param)) {
				shInfo.lpParameters = Marshal.StringToCoTaskMemUni(param);
			}
			if (!string.IsNullOrEmpty(dir)) {
				shInfo.lpDirectory = Marshal.StringToCoTaskMemUni(dir);
			} else {
				// Without an explicit directory a default is derived from the script path; an
				// empty result leaves lpDirectory unset.
				dir = PathString.MakeDefaultWorkingDirectoryStr(si.Path);
				if (dir.Length > 0) {
					shInfo.lpDirectory = Marshal.StringToCoTaskMemUni(dir);
				}
			}
			try {
				// The unmanaged strings are freed in the outer finally whether or not the call
				// succeeds.
				if (PInvoke.ShellExecuteEx(ref shInfo)) {
					try {
						Config.Get<bool>(Scts.SaveRecentFile);
						// ShellExecute-style results of 32 or less signal failure, and no process
						// handle means there is nothing to wait on; either case returns null.
						if ((int)shInfo.hInstApp > 32 && shInfo.hProcess != IntPtr.Zero) {
							var result = 0;
							do {
								// QS_POSTMESSAGE | QS_SENDMESSAGE
								result = PInvoke.MsgWaitForMultipleObjects(1, shInfo.hProcess.AsArray(), false, msecTimeOut, 0x48);
								// 0 means the process handle was signalled and ends the loop; 1
								// means input of the requested kinds arrived.
								if (result == -1 || result == 0x102) {// failed or time out
									break;
								} else if (result == 1) {
									// handle window messages (COM etc.)
									MSG msg = default;
									// Only messages in the 0xC000 to 0xFFFF range are removed and
									// dispatched, then the wait restarts; the timeout applies to
									// each wait call, so a steady flow of messages can extend the
									// total wait.
									while (PInvoke.PeekMessage(&msg, IntPtr.Zero, 0xC000, 0xffff, 1) != 0) {
										PInvoke.DispatchMessage(&msg);
									};
								}
							} while (result != 0);
							if (result == 0) {
								// A process id of 0 means it could not be read, and the method
								// returns null.
								var pid = PInvoke.GetProcessId(shInfo.hProcess);
								if (pid != 0) {
									return CommandDataSlot.GetReturn(pid);
								}
							}
						}
					} finally {
						// The handle requested by NOCLOSEPROCESS belongs to the caller and is
						// closed here on every path after a successful launch, including early
						// returns.
						if (shInfo.hProcess != IntPtr.Zero) {
							PInvoke.CloseHandle(shInfo.hProcess);
						}
					}
				}
			} finally {
				// Each buffer from StringToCoTaskMemUni is freed exactly once; unset pointers stay
				// zero and are skipped.
				if (shInfo.lpParameters != IntPtr.Zero) {
					Marshal.FreeCoTaskMem(shInfo.lpParameters);
				}
				if (shInfo.lpDirectory != IntPtr.Zero) {
					Marshal.FreeCoTaskMem(shInfo.lpDirectory);
				}
			}
			return null;
		}

		/// <summary>
		/// Opens the button's named groups as tabs, in place or in a new window, or copies their
		/// paths; the result is always null.
		/// </summary>
		private object PerformGroupCommand(CommandButtonInfo cbi, bool fKey, 
			System.Windows.Forms.MouseButtons mouseButton, PopupMenuCommand menuCommand) {

			var targetViewEnvironment = GetTargetViewFromCommandAndEnvironment(cbi);
			// Background opening focuses the list view first, then opens the groups without
			// activation and ignoring modifier keys.
			if (menuCommand == PopupMenuCommand.OpenBackground) {
				commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.FocusListView) { TargetView = targetViewEnvironment });
				commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.Group, cbi.GroupNames, BarCommandOptions.NoActivate | BarCommandOptions.IgnoreModKeys) { TargetView = targetViewEnvironment });
			} else if (menuCommand == PopupMenuCommand.OpenNewWindow) {
				commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.Group, cbi.GroupNames, BarCommandOptions.Window | BarCommandOptions.IgnoreModKeys));
			} else {
				var mouseCommand = 0;
				var fIgnoreModKey = false;
				// A keyboard shortcut without UseModifierKeys tells the window to disregard
				// modifier keys held from the shortcut.
				if (fKey && !cbi.UseModifierKeys) {
					fIgnoreModKey = true;
				}
				// A root invocation reads the click interactively, always ignores modifier keys,
				// and starts from the environment view rather than the button's view.
				if (menuCommand == PopupMenuCommand.InvokedAsRoot) {
					mouseCommand = UserEvents.GetInteractiveValueFrom(mouseButton, UserEvents.CommandButtonClick, UserEvents.CommandButtonMiddleClick, null, null, false, fKey);
					fIgnoreModKey = true;
					targetViewEnvironment = EnvironmentTargetView;
					switch (mouseCommand) {
						case UserEvents.SecondView: mouseCommand = UserEvents.NewTab; targetViewEnvironment = TargetView.Second; break;
						case UserEvents.SecondViewBG: mouseCommand = UserEvents.NewTabBG; targetViewEnvironment = TargetView.Second; break;
						case UserEvents.SecondViewInPlace: mouseCommand = UserEvents.InPlace; targetViewEnvironment = TargetView.Second; break;
						case UserEvents.ThirdView: mouseCommand = UserEvents.NewTab; targetViewEnvironment = TargetView.Third; break;
						case UserEvents.ThirdViewBG: mouseCommand = UserEvents.NewTabBG; targetViewEnvironment = TargetView.Third; break;
						case UserEvents.ThirdViewInPlace: mouseCommand = UserEvents.InPlace; targetViewEnvironment = TargetView.Third; break;
						// Priority variants map to TargetView.Other here, whereas the file handler
						// maps them to TargetView.Priority.
						case UserEvents.PriorityView: mouseCommand = UserEvents.NewTab; targetViewEnvironment = TargetView.Other; break;
						case UserEvents.PriorityViewBG: mouseCommand = UserEvents.NewTabBG; targetViewEnvironment = TargetView.Other; break;
						case UserEvents.PriorityViewInPlace: mouseCommand = UserEvents.InPlace; targetViewEnvironment = TargetView.Other; break;
					}
					// After the click mapping, a button with its own view overrides it, so the
					// click chooses the view only when the button's view is None.
					targetViewEnvironment = cbi.TargetView == TargetView.None ? targetViewEnvironment : cbi.TargetView;
				}
				// A configured group action overrides the click.
				switch (cbi.GroupAction) {
					case CommandGroupAction.Background: mouseCommand = UserEvents.NewTabBG; break;
					case CommandGroupAction.NewWindow: mouseCommand = UserEvents.NewWindow; break;
					case CommandGroupAction.Replace: mouseCommand = UserEvents.InPlace; break;
				}
				// NewTab, NewTabBG and InPlace share one path: InPlace selects GroupInPlace, and
				// only NewTabBG adds NoActivate.
				switch (mouseCommand) {
					case UserEvents.NewTab:
					case UserEvents.NewTabBG:
					case UserEvents.InPlace:
						var options = (mouseCommand == UserEvents.NewTabBG ? BarCommandOptions.NoActivate : 0);
						if (fIgnoreModKey) options |= BarCommandOptions.IgnoreModKeys;
						// The list view of the target view is focused first so the groups open in
						// that view.
						commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.FocusListView) { TargetView = targetViewEnvironment });
						commandInvokerWindow.InvokeCommand(new CommandInfo(mouseCommand == UserEvents.InPlace ? BarCommand.GroupInPlace : BarCommand.Group, cbi.GroupNames, options) { TargetView = targetViewEnvironment });
						break;
					case UserEvents.NewWindow:
						var option = BarCommandOptions.Window;
						if (fIgnoreModKey) option |= BarCommandOptions.IgnoreModKeys;
						commandInvokerWindow.InvokeCommand(new CommandInfo(BarCommand.Group, cbi.GroupNames, option));
						break;
					// ShowProperty has no meaning for a group and is ignored.
					case UserEvents.ShowProperty:
						break;
					case UserEvents.ClipboardPath:
						GroupManager.SendToClipboardPaths(cbi.GroupNames);
						break;
					default:
						break;
				}
			}
			return null;
		}

		/// <summary>
		/// Runs a scripting command through the explorer translator when an ExplorerManager exists,
		/// otherwise through the desktop translator over a remote scripting object; exceptions
		/// become an error dialog and a null result.
		/// </summary>
		private object PerformScriptingCommand(CommandButtonInfo cbi, bool fKey, 
			System.Windows.Forms.MouseButtons mouseButton = System.Windows.Forms.MouseButtons.Left, PopupMenuCommand menuCommand = PopupMenuCommand.Min) {
			if (this.explorerManager != null) {
				try {
					// The scripting object gets the same ignore-modifier-keys rule as the other
					// handlers: keyboard invocation without UseModifierKeys.
					return new WindowCommandTranslator(new CommandBarScriptingObject(explorerManager, fKey && !cbi.UseModifierKeys), CommandSite.Explorer)
						.InvokeCommand(Scripting.Window.Instance(explorerManager.Handle), (ScriptingCommand)cbi.CommandID,
						this.GetTargetViewFromCommandAndEnvironment(cbi), this.ProcessArguments(cbi, fKey));
				}
				catch (Exception ex) {
					// The dialog is owned by the explorer handle and includes the exception
					// message and stack trace, with the button's display text in the title.
					ErrorDialog.Show(
						ErrorKind.CommandItemException, explorerManager.ExplorerHandle,
						"Command error : " + ex.Message + "\r\n" + ex.StackTrace, "Error - " + cbi.DisplayText);
				}
			} else {
				try {
					// The desktop path passes no target view, only the command, the window handle
					// and the processed arguments.
					return new DesktopCommandTranslator(ScriptingRemoteClient.GetObject(true), CommandSite.Explorer).InvokeCommand((ScriptingCommand)cbi.CommandID, commandInvokerWindow.CommandWindowHandle, this.ProcessArguments(cbi, fKey));
				}
				catch (Exception ex) {
					ErrorDialog.Show(
						ErrorKind.CommandItemException, commandInvokerWindow.CommandWindowHandle,
						"Command error : " + ex.Message + "\r\n" + ex.StackTrace, "Error in Desktop - " + cbi.DisplayText);
				}
			}
			return null;
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Returns the command's value only when the window reports the command handled; otherwise
		/// null.
		/// </summary>
		private object InvokeCommandAndReturn(CommandInfo info) {
			if (commandInvokerWindow.InvokeCommand(info)) {
				return info.MakeReturnValue();
			}
			return null;
		}
		#endregion

		#region "Arguments"
		/// <summary>
		/// Builds a command's argument values: control-flow scripting commands have their own
		/// evaluators, other arguments get token replacement where allowed, and fString turns every
		/// value into text.
		/// </summary>
		private object[] ProcessArguments(CommandButtonInfo cbi, bool fKey, bool fString = false) {
			object[] retobjs;
			// Null or empty Arguments skip all processing and are returned as they are.
			if (cbi.Arguments != null && cbi.Arguments.Length > 0) {
				var ret = new object[cbi.Arguments.Length];
				int[] excludedArgs = null;
				// These scripting commands evaluate their arguments selectively and return at
				// once, bypassing the per-argument loop and fString.
				if (cbi.Type == CommandType.ScriptingCommand) {
					if (cbi.ScriptingCommand == ScriptingCommand.Condition) {
						return EvaluateCondition(cbi, fKey);
					}
					if (cbi.ScriptingCommand == ScriptingCommand.Negative) {
						return EvaluateFirstArgAsBoolean(cbi, fKey);
					}
					if (cbi.ScriptingCommand == ScriptingCommand.EvaluateByModifierKeys) {
						return EvaluateArgByModKeys(cbi, fKey);
					}
					if (cbi.ScriptingCommand == ScriptingCommand.Evaluate) {
						return EvaluateAndReturnsFirstNonNull(cbi, fKey);
					}
					if (cbi.ScriptingCommand == ScriptingCommand.Equals) {
						return EvaluateEqual(cbi, fKey);
					}
					if (cbi.ScriptingCommand == ScriptingCommand.LargerThan) {
						return EvaluateLargerThan(cbi, false, fKey);
					}
					if (cbi.ScriptingCommand == ScriptingCommand.LargerOrEqual) {
						return EvaluateLargerThan(cbi, true, fKey);
					}

					// For other scripting commands a per-command table lists the argument indices
					// to evaluate; a command outside the table gets an empty list, so none are
					// evaluated.
					if (ScriptingArgumentMaskTable.Mask.Length > (int)cbi.ScriptingCommand) {
						excludedArgs = ScriptingArgumentMaskTable.Mask[(int)cbi.ScriptingCommand];
					} else {
						excludedArgs = new int[0];
					}
				}

				// Null arguments stay null in the result.
				for (int i = 0; i < cbi.Arguments.Length; i++) {
					if (cbi.Arguments[i] != null) {
						// An index is evaluated when excludedArgs is null (non-scripting buttons)
						// or contains it; other arguments are copied unchanged.
						if (excludedArgs == null || excludedArgs.Contains(i)) {
							var input = cbi.Arguments[i];
							// A whole-argument sub-command or data-slot reference yields a typed
							// object; otherwise the token-replaced text is used.
							if (this.ReplaceTokensAndEvaluate(ref input, cbi, i, fKey, out object val)) {
								ret[i] = val;
							} else {
								ret[i] = input;
							}
						} else {
							ret[i] = cbi.Arguments[i];
						}
					}
				}
				// Nulls become the literal text "null"; the result is really a string array, so
				// callers can cast it back with "as string[]".
				if (fString) {
					retobjs = ret.Select(o => (o == null ? "null" : o.ToString())).ToArray();
					return retobjs;
				}
				return ret;
			}
			// Arguments is a string array, and array covariance lets it be returned as object[]
			// unchanged.
			retobjs = cbi.Arguments;
			return retobjs;
		}

		/// <summary>
		/// Evaluates argument 0 as a boolean and returns the evaluated argument 1 when it is true
		/// or argument 2 when it is false, as a one-element array; a missing branch yields null.
		/// </summary>
		private object[] EvaluateCondition(CommandButtonInfo cbi, bool fKey) {
			object val;
			bool cond;
			string choose;

			// With no arguments there is no condition, and the method returns null.
			if (cbi.Arguments.Length >= 1) {
				var input = cbi.Arguments[0];
				if (input != null && ReplaceTokensAndEvaluate(ref input, cbi, 0, fKey, out val)) {
					cond = ScriptingHelper.EnsureArg<bool>(val);
				} else {
					cond = ScriptingHelper.EnsureArg<bool>(input);
				}
			} else return null;

			// Choose an argument
			if (cond) {
				// Only the chosen branch is evaluated, so sub-commands referenced by the other
				// branch never run.
				choose = cbi.Arguments.Length > 1 ? cbi.Arguments[1] : null;
			} else {
				choose = cbi.Arguments.Length > 2 ? cbi.Arguments[2] : null;
			}
			// Example: arguments ["true", "a", "b"] give cond true and index 1, and "a" is
			// token-processed as argument 1.
			var chosenArgIndex = cond ? 1 : 2;
			if (choose != null && ReplaceTokensAndEvaluate(ref choose, cbi, chosenArgIndex, fKey, out val)) {
				return val.AsArray();
			} else {
				return choose.AsArray();
			}
		}

		/// <summary>
		/// Evaluates arguments in order and stops at the first non-null value; slots after it stay
		/// null and are never evaluated.
		/// </summary>
		private object[] EvaluateAndReturnsFirstNonNull(CommandButtonInfo cbi, bool fKey) {
			object[] val = new object[cbi.Arguments.Length];
			// Example: [null, "x", "y"] gives [null, "x", null], and "y" is never processed
			// because "x" is non-null after replacement.
			for (int i = 0; i < cbi.Arguments.Length; i++) {
				var input = cbi.Arguments[i];
				if (input != null && ReplaceTokensAndEvaluate(ref input, cbi, i, fKey, out object tempVal)) {
					val[i] = tempVal;
				} else {
					val[i] = input;
				}
				// first non-null argument
				if (val[i] != null) break;
			}
			return val;
		}

		/// <summary>
		/// Returns argument 0 converted to a boolean, or false when there are no arguments, as a
		/// one-element array.
		/// </summary>
		private object[] EvaluateFirstArgAsBoolean(CommandButtonInfo cbi, bool fKey) {
			bool val = false;
			if (cbi.Arguments.Length >= 1) {
				var input = cbi.Arguments[0];
				if (input != null && ReplaceTokensAndEvaluate(ref input, cbi, 0, fKey, out object tempVal)) {
					val = ScriptingHelper.EnsureArg<bool>(tempVal);
				} else {
					val = ScriptingHelper.EnsureArg<bool>(input);
				}
			}
			return new object[] { val };
		}

		/// <summary>
		/// Picks one argument according to the modifier keys held now, evaluates only that one, and
		/// returns it wrapped; null when no argument exists at that index.
		/// </summary>
		private object[] EvaluateArgByModKeys(CommandButtonInfo cbi, bool fKey) {
			var index = ScriptingHelper.ArgIndexFromModifierKeys(System.Windows.Forms.Control.ModifierKeys);
			if (cbi.Arguments.Length > index) {
				var input = cbi.Arguments[index];
				if (input != null && ReplaceTokensAndEvaluate(ref input, cbi, index, fKey, out object tempVal)) {
					return tempVal.AsArray();
				} else {
					return input.AsArray();
				}
			}
			return null;
		}

		/// <summary>
		/// Arguments 0 and 1, evaluated, compared as ScriptingHelper.Equals does; false when there
		/// are fewer than two.
		/// </summary>
		private object[] EvaluateEqual(CommandButtonInfo cbi, bool fKey) {
			return new object[] { cbi.Arguments.Length >= 2 && ScriptingHelper.Equals(EvaluateArgument(cbi, 0, fKey), EvaluateArgument(cbi, 1, fKey)) };
		}

		/// <summary>
		/// Argument 0 larger than (with fOrEqual, or equal to) argument 1, both as integers, as the
		/// scripting translator compares them; false when either is not one.
		/// </summary>
		private object[] EvaluateLargerThan(CommandButtonInfo cbi, bool fOrEqual, bool fKey) {
			return new object[] { cbi.Arguments.Length >= 2
				&& ScriptingHelper.TryCastArgument(EvaluateArgument(cbi, 0, fKey), out int a)
				&& ScriptingHelper.TryCastArgument(EvaluateArgument(cbi, 1, fKey), out int b)
				&& (fOrEqual ? a >= b : a > b) };
		}

		/// <summary>
		/// Evaluated object when replacement yields one, otherwise the token-replaced string, or
		/// null for a null argument.
		/// </summary>
		private object EvaluateArgument(CommandButtonInfo cbi, int index, bool fKey) {
			var input = cbi.Arguments[index];
			return input != null && ReplaceTokensAndEvaluate(ref input, cbi, index, fKey, out object val) ? val : input;
		}

		/// <summary>
		/// Runs up to four passes over one argument, each on the text left by the previous pass:
		/// sub-command results, sibling-command results, data slots, then ordinary tokens; a
		/// non-string object from a whole-argument match ends it early.
		/// </summary>
		private bool ReplaceTokensAndEvaluate(ref string input, CommandButtonInfo cbi, int index, bool fKey, out object objRet) {
			var arg = cbi.Arguments[index];
			// Sub-command references index the button's own SubItems; no index is forbidden
			// because a button is not one of its own sub-items.
			if (cbi.SubItems != null && TryReplaceWithCommandRetOrDataSlot(ref input, arg, RegexLib.SubCommand, cbi.SubItems, -1, fKey, false, out object ret)) {
				// A string result is not returned directly; it is already spliced into input, so
				// it continues through the later passes.
				if (!(ret is string)) {
					objRet = ret;
					return true;
				}
			}
			// Sibling references index the parent's SubItems, and the button's own position is
			// forbidden so it cannot invoke itself.
			if (cbi.Parent != null && cbi.Parent.SubItems != null && TryReplaceWithCommandRetOrDataSlot(ref input, arg, RegexLib.SiblingCommand, cbi.Parent.SubItems, cbi.Parent.SubItems.IndexOf(cbi), fKey, false, out ret)) {
				if (!(ret is string)) {
					objRet = ret;
					return true;
				}
			}
			// Data-slot references are matched against the original argument as well, so a
			// whole-argument slot returns the deserialized object.
			if (TryReplaceWithCommandRetOrDataSlot(ref input, arg, RegexLib.DataSlot, null, -1, fKey, true, out ret)) {
				if (!(ret is string)) {
					objRet = ret;
					return true;
				}
			}

			// The shared token replacer is refreshed from this invoker before every Process call,
			// because cached invokers and the source tab supply different context.
			this.tokenReplacer.UserEventDataKey = this.UserEventDataKey;
			this.tokenReplacer.UserEventDataStr = this.UserEventDataStr;
			this.tokenReplacer.SourceTabID = this.tabSource != null ? this.tabSource.ID : -1;
			this.tokenReplacer.SourceTabPath = this.tabSource != null ? this.tabSource.CurrentPath : null;
			this.tokenReplacer.Process(ref input);
			// False tells callers to use the updated input text rather than objRet.
			objRet = null;
			return false;
		}

		/// <summary>
		/// Replaces every regex match in input with a command result or slot value converted to
		/// text; it reports true and the raw object only when one match spans the whole trimmed
		/// original argument.
		/// </summary>
		private bool TryReplaceWithCommandRetOrDataSlot(ref string input, string originalArg, Regex re, IList<CommandButtonInfo> sutItems, int indexForbidden, bool fKey, bool fDataSlot,
			out object objRet) {
			objRet = null;
			var fReplaced = false;
			object objRetTemp = null;
			input = re.Replace(input, m => {
				int index;
				// Group 1 must parse as an integer; any other match is replaced by an empty
				// string.
				if (int.TryParse(m.Groups[1].Value, out index)) {
					// Command references count from 1; example: group value 2 refers to item index
					// 1. Data-slot numbers are used as they are.
					if (!fDataSlot) --index; // index is zero-based
					// Negative indices, indices past the list (when there is a list) and the
					// forbidden index are all replaced by an empty string without running
					// anything.
					if (-1 < index && (sutItems == null || index < sutItems.Count) && index != indexForbidden) {
						object obj;
						if (fDataSlot) {
							// A missing slot, or one whose stored type and data fail to
							// deserialize, becomes an empty string.
							var t = CommandDataSlot.GetSlotdata(index);
							if (t == null || !ScriptingHelper.TryDeserializeData(t.Item2, t.Item1, out obj)) {
								return String.Empty;
							}
						} else {
							// The cache is created on first use with this invoker as its root, and
							// is then shared by every invoker it creates.
							if (this.InvokerCacheInstance == null) this.InvokerCacheInstance = new InvokerCache(this);
							// The referenced item runs through the invoker for its own target
							// view, recursing into Perform and so into its own argument
							// processing.
							obj = this.InvokerCacheInstance.Get(sutItems[index].TargetView).Perform(sutItems[index], fKey);
						}
						// The match text is compared with the original argument, not the partly
						// replaced input, so only an argument consisting of exactly one reference
						// qualifies.
						if (m.Groups[0].Value == originalArg.Trim()) {
							objRetTemp = obj;
							fReplaced = true;
						}
						// Null results become the text "null" so the position stays visible in the
						// replaced string.
						return obj != null ? obj.ToString() : "null";
					}
				}
				return String.Empty;
			});
			// objRet stays null unless a whole-argument match occurred, even when partial matches
			// were replaced.
			if (fReplaced) objRet = objRetTemp;
			return fReplaced;
		}
		#endregion

		#region "Call by Scripting API"

		/// <summary> まず処理するもの </summary>
		public static bool InvokeNeutral(CommandInfoBase info, IntPtr hwnd) {
			// Handles commands that need only an owner handle; most return true once handled,
			// while the clipboard-string, sound, cache, folder-option and MRU cases break out to
			// the final return false.
			switch (info.Command) {
				case BarCommand.ShowMessageForm:
					// Ints[1] is cast to the icon, so this case expects at least two integers.
					MessageForm.ShowWithoutStringResource(hwnd, info.Str, "EvbeTec", (System.Windows.Forms.MessageBoxIcon)info.Ints[1], info.Ints[0], true);
					return true;
				case BarCommand.Alert:
					System.Windows.Forms.MessageBox.Show(new Win32Window(hwnd), info.Str ?? "null", "EvbeTec");
					return true;
				case BarCommand.MessageBox:
					var msg = info.Str == null ? "null" : info.Str;
					var button = System.Windows.Forms.MessageBoxButtons.OK;
					var icon = System.Windows.Forms.MessageBoxIcon.None;
					if (info.Ints != null) {
						// GetValueSafe falls back to OK and no icon when the integers are not
						// usable values.
						if (info.Ints.Length > 0) button = info.Ints[0].GetValueSafe(System.Windows.Forms.MessageBoxButtons.OK);
						if (info.Ints.Length > 1) icon = info.Ints[1].GetValueSafe(System.Windows.Forms.MessageBoxIcon.None);
					}
					// The pressed button is returned as the DialogResult converted to an integer.
					info.ReturnInt32 = (int)System.Windows.Forms.MessageBox.Show(new Win32Window(hwnd), msg, "EvbeTec", button, icon);
					return true;
				case BarCommand.InputBox:
					// A missing title shows the literal "null"; the default text falls back to
					// empty.
					string title = "null";
					string def = string.Empty;
					if (info.Strs != null) {
						if (info.Strs.Length > 0) {
							title = info.Strs[0] ?? "null";
						}
						if (info.Strs.Length > 1) {
							def = info.Strs[1] ?? string.Empty;
						}
					}
					info.ReturnString = InputBox.Show(new Win32Window(hwnd), title, def, info.Bool);
					return true;
				case BarCommand.ClipboardPath:
				case BarCommand.ClipboardName:
					try {
						// A name or path is copied only when it is non-empty, but ReturnString is
						// set even when it is empty; exceptions are swallowed and the case still
						// returns true.
						using (var si = new ShellItem(info.IDL, false)) {
							if (si.Available) {
								var ret = info.Command == BarCommand.ClipboardName ? si.DisplayName : si.Path;
								if (!string.IsNullOrEmpty(ret)) {
									ShellMethods.SetStringClipboard(ret, true);
								}
								info.ReturnString = ret;
							}
						}
					}
					catch { }
					return true;
				case BarCommand.GetClipboardString:
					try {
						info.ReturnString = System.Windows.Forms.Clipboard.GetText();
					}
					catch { }
					// Breaks instead of returning, so the method returns false even when the text
					// was read; the result is in ReturnString.
					break;
				case BarCommand.SetClipboardString:
					try {
						// A null text becomes empty before it is stored on the clipboard.
						if (info.Str == null) info.Str = string.Empty;
						System.Windows.Forms.Clipboard.SetText(info.Str);
					}
					catch { }
					break;
				case BarCommand.ShowKeyFinder:
					KeyboardShortcutFinder.ShowFinder();
					return true;
				case BarCommand.CreateNewApplicationLauncher:
					// At least two strings are required; the third and fourth are padded with
					// empty strings so the launcher always gets four.
					if (info.Strs != null && info.Strs.Length > 1) {
						var strs = new List<string>();
						strs.Add(info.Strs[0]);
						strs.Add(info.Strs[1]);
						if (info.Strs.Length > 2) strs.Add(info.Strs[2]); else strs.Add(string.Empty);
						if (info.Strs.Length > 3) strs.Add(info.Strs[3]); else strs.Add(string.Empty);
						info.ReturnString = LauncherManager.AddFile(strs.ToArray(), info.Bool);
					}
					return true;
				case BarCommand.GetApplicationLauncher:
					if (!string.IsNullOrEmpty(info.Str)) {
						info.ReturnStringArray = LauncherManager.Get(info.Str);
					}
					return true;
				case BarCommand.LaunchApplication:
					if (!string.IsNullOrEmpty(info.Str)) {
						PritaNix.AppLauncher.Execute(info.Str, IntPtr.Zero, TokenReplacer.Null);
					}
					return true;
				case BarCommand.DeleteApplicationLauncher:
					if (!string.IsNullOrEmpty(info.Str)) {
						LauncherManager.Delete(info.Str);
					}
					return true;
				case BarCommand.Export:
					// An Int of 0 means every config part.
					if (info.Int == 0) info.Int = (int)ConfigExportParts.All;
					if (string.IsNullOrEmpty(info.Str)) {
						using (var dialog = new System.Windows.Forms.SaveFileDialog()) {
							dialog.Filter = "XML file (*.xml)|*.xml";
							dialog.FileName = "EvbeTecConfig";
							dialog.RestoreDirectory = true;
							// Without a path a save dialog asks for one; cancelling still returns
							// true, and nothing is written.
							if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog(new Win32Window(hwnd))) {
								info.Str = dialog.FileName;
							} else {
								return true;
							}
						}
					}
					if (!string.IsNullOrEmpty(info.Str))
						Config.Serialize(info.Str, (ConfigExportParts)info.Int);
					return true;
				case BarCommand.Import:
					if (info.Int == 0) info.Int = (int)ConfigExportParts.All;
					if (string.IsNullOrEmpty(info.Str)) {
						using (var dialog = new System.Windows.Forms.OpenFileDialog()) {
							dialog.Filter = "XML file (*.xml)|*.xml";
							dialog.RestoreDirectory = true;
							if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog(new Win32Window(hwnd))) {
								info.Str = dialog.FileName;
							} else {
								// Cancelling the import dialog returns false, unlike export;
								// success depends on Deserialize.
								return false;
							}
						}
					}
					if (!string.IsNullOrEmpty(info.Str) && Config.Deserialize(info.Str, (ConfigExportParts)info.Int))
						return true;
					return false;
				case BarCommand.RenameItem:
					// When no ID list is given, Strs[0] names the item by path and Strs[1] gives
					// the new name, both unquoted.
					if (ShellMethods.IsIDLNullOrEmpty(info.IDL) && info.Strs != null && info.Strs.Length > 1 && !string.IsNullOrEmpty(info.Strs[0]) && !string.IsNullOrEmpty(info.Strs[1])) {
						using (var si = new ShellItem(PathString.Unquote(info.Strs[0]))) {
							info.IDL = si.IDL;
						}
						info.Str = PathString.Unquote(info.Strs[1]);
					}
					// Renaming requires an ID list and a valid file name; the new path is returned
					// in ReturnString, and the case itself returns false.
					if (!ShellMethods.IsIDLNullOrEmpty(info.IDL) && PathString.IsValidFileName(info.Str)) {
						var scriptingOption = (ScriptingFileOperations)info.Int;
						// With NoOpForReadOnly, a read-only target or any failure reading its
						// attributes cancels the rename.
						if (scriptingOption.HasFlag(ScriptingFileOperations.NoOpForReadOnly)) {
							try {
								using (var si = new ShellItem(info.IDL, false)) {
									var fi = new System.IO.FileInfo(si.Path);
									if (fi.Attributes.HasFlag(System.IO.FileAttributes.ReadOnly)) return false;
								}
							} catch {
								return false;
							}
						}
						using (var sink = new FileOperationProgressSink(suppressError: true)) {
							if (ShellMethods.Rename(info.IDL, info.Str, hwnd, sink, scriptingOption.HasFlag(ScriptingFileOperations.RenameCollision))) {
								using (var si = new ShellItem(sink.PIDL, false)) {
									if (si.HasPath) info.ReturnString = si.Path;
								}
							}
						}
					}
					return false;
				case BarCommand.PlaySound:
					var soundFile = info.Object as string;
					// An existing file path plays that file; any other value is parsed as a system
					// sound name, without regard to case.
					if (!string.IsNullOrEmpty(soundFile) && System.IO.File.Exists(soundFile)) {
						FileOperationSound.Play(soundFile, info.Bool);
						return true;
					}
					var sys = ScriptingHelper.ParseEnum<ScriptingSystemSound>(info.Object, true);
					switch (sys) {
						case ScriptingSystemSound.Beep:
							System.Media.SystemSounds.Beep.Play();
							break;
						case ScriptingSystemSound.Asterinsk:
							System.Media.SystemSounds.Asterisk.Play();
							break;
						case ScriptingSystemSound.Error:
							System.Media.SystemSounds.Hand.Play();
							break;
						case ScriptingSystemSound.Exclamation:
							System.Media.SystemSounds.Exclamation.Play();
							break;
						case ScriptingSystemSound.Question:
							System.Media.SystemSounds.Question.Play();
							break;
						case ScriptingSystemSound.Copy:
							FileOperationSound.Play(OperationSound.Copy, info.Scripting, info.Scripting);
							break;
						case ScriptingSystemSound.Cut:
							FileOperationSound.Play(OperationSound.Cut, info.Scripting, info.Scripting);
							break;
						case ScriptingSystemSound.Paste:
							FileOperationSound.Play(OperationSound.Paste, info.Scripting, info.Scripting);
							break;
						case ScriptingSystemSound.Delete:
							FileOperationSound.Play(OperationSound.Delete, info.Scripting, info.Scripting);
							break;
					}
					break;
				case BarCommand.RefreshIconCache: ShellCleaner.ClearIconCache(); break;
				case BarCommand.RefreshFolderSettings: ShellCleaner.ClearFolderStates(); break;
				case BarCommand.SetFolderOptions:
					// Two integers are needed: Ints[0] and Ints[1] are passed as the two
					// FolderOptionValues.
					if (info.Ints != null && info.Ints.Length > 1) {
						ShellSettings.SetFolderOptions(
							(FolderOptionValues)info.Ints[0],
							(FolderOptionValues)info.Ints[1]);
					}
					break;
				case BarCommand.GetFolderOptions:
					info.ReturnBoolean = ShellSettings.GetFolderOptions((FolderOptionValues)info.Int);
					break;
				case BarCommand.DeleteMRU:
					ShellCleaner.DeleteMRU((ShellMRU)info.Int);
					break;
				case BarCommand.FileOperation:
					// Strs holds the source paths and Str the destination; Int selects the verb
					// and Ints[0] optional flags.
					var strSources = info.Strs;
					var strDest = info.Str;
					switch ((FileOperationVerb)info.Int) {
						case FileOperationVerb.Copy:
						case FileOperationVerb.Move:
							// Copy and Move need at least one source and a non-blank destination;
							// otherwise the Asterisk sound plays and nothing happens.
							if (strSources != null && strSources.Length > 0 && !string.IsNullOrWhiteSpace(strDest)) {
								var options = (FileOperationOptions)(info.Ints != null && info.Ints.Length > 0 ? info.Ints[0] : 0);
								var fCopy = info.Int == (int)FileOperationVerb.Copy;
								var args = new ShellFileOperationArgs(fCopy);
								var pidls = new List<IntPtr>();
								try {
									// Sources that fail to parse are skipped; the operation
									// proceeds while at least one remains.
									foreach (var s in strSources) {
										var pidl = PInvoke.SHParseDisplayName(s);
										if (pidl != IntPtr.Zero) pidls.Add(pidl);
									}
									if (pidls.Count > 0) {
										using (var dest = new ShellItem(strDest)) {
											if (dest.Available) {
												IShellItemArray items = null;
												try {
													// The shell item array is built only when the call
													// returns 0; otherwise nothing is copied, and the ID
													// lists are still freed.
													if (PInvoke.SHCreateShellItemArrayFromIDLists(pidls.Count, pidls.ToArray(), out items) == 0) {
														// Creation times are carried over on copies unless
														// NoCopyCreationTime is set, with CopyCreationTime
														// choosing the explicit callback; moves never add
														// one.
														if (fCopy && !(options.HasFlag(FileOperationOptions.NoCopyCreationTime))) {
															if (options.HasFlag(FileOperationOptions.CopyCreationTime)) {
																args.PostOperation += ShellFileOperation.ExplicitCopyCreationTimeCallback;
															} else {
																args.PostOperation += ShellFileOperation.CopyCreationTimeCallback;
															}
														}
														// NoVerify clears the pre-operation check, and
														// Verify installs explicit pre and post hash checks;
														// by default only the post-operation hash check is
														// added.
														if (options.HasFlag(FileOperationOptions.NoVerify)) {
															args.PreOperation = null;
														} else if (options.HasFlag(FileOperationOptions.Verify)) {
															args.PreOperation = ShellFileOperation.ExplicitCheckHashOnPreMoveCallback;
															args.PostOperation += ShellFileOperation.ExplicitCheckHashOnPostOperationCallback;
														} else {
															args.PostOperation += ShellFileOperation.CheckHashOnPostOperationCallback;
														}
														// Copy and Move share this call; the fCopy flag
														// given to the args is what distinguishes them.
														ShellFileOperation.Copy(items, dest, args);
													}
												} finally {
													if (items != null) Marshal.ReleaseComObject(items);
												}
											}
										}
									}
								} finally {
									// Every parsed ID list is freed here, even when the
									// destination is unavailable or the array creation fails.
									pidls.FreePidls();
								}
							} else {
								System.Media.SystemSounds.Asterisk.Play2();
							}
							break;
						case FileOperationVerb.Delete:
							if (strSources != null && strSources.Length > 0) {
								// Delete reads its flags from Ints[0] and releases the shell item
								// array and ID lists in finally.
								var options = (FileOperationOptions)info.Ints[0];
								var pidls = strSources.AllocatePidls();
								var pidlArray = ShellMethods.CreateShellItemArray(pidls);
								try {
									ShellFileOperation.Delete(pidlArray, hwnd, options);
								} finally {
									if (pidlArray != null) Marshal.ReleaseComObject(pidlArray);
									pidls.FreePidls();
								}
							} else {
								System.Media.SystemSounds.Asterisk.Play2();
							}
							break;
						case FileOperationVerb.Paste:
							if (!string.IsNullOrEmpty(strDest)) {
								// Paste needs a destination and a file drop list on the clipboard;
								// it plays the paste sound before pasting into the available
								// destination.
								if (ShellMethods.ClipboardContainsFileDropList(true, true)) {
									using (var si = new ShellItem(strDest)) {
										if (si.Available) {
											FileOperationSound.Play(OperationSound.Paste, false, false);
											si.PasteInto(OperationLogger.LogSite.Unknown);
										}
									}
								}
							} else {
								System.Media.SystemSounds.Asterisk.Play2();
							}
							break;
					}
					// File operations return true whether or not anything ran.
					return true;
				case BarCommand.WriteText:
					if (info.Strs != null && info.Strs.Length > 1) {
						var overwrite = 0;
						var encoding = 0;
						// The mode and encoding are taken only when both integers are present;
						// otherwise both stay 0.
						if (info.Ints != null && info.Ints.Length > 1) {
							overwrite = info.Ints[0];
							encoding = info.Ints[1];
						}
						FileOperationHelper.WriteText(info.Strs[0], info.Strs[1], (ScriptingTextFileModes)overwrite, null, encoding);
					}
					return true;
				case BarCommand.EmptyRecycleBin:
					PInvoke.SHEmptyRecycleBin(hwnd, null, 0);
					return true;
				case BarCommand.OpenFileDialog:
					using (var dialog = new System.Windows.Forms.OpenFileDialog()) {
						var options = (ScriptingDialogOptions)info.Int;
						var strs = new string[3] { string.Empty, string.Empty, string.Empty };
						// Filter, initial directory and title are used only when all three strings
						// are supplied; nulls become empty.
						if (info.Strs != null && info.Strs.Length > 2) {
							strs = new[] { info.Strs[0] ?? string.Empty, info.Strs[1] ?? string.Empty, info.Strs[2] ?? string.Empty };
						}
						dialog.CheckFileExists = !options.HasFlag(ScriptingDialogOptions.NoCheckFileExists);
						dialog.CheckPathExists = !options.HasFlag(ScriptingDialogOptions.NoCheckPathExists);
						dialog.Multiselect = options.HasFlag(ScriptingDialogOptions.Multiple);
						// Setting an invalid filter pattern throws, and is ignored here so the
						// dialog still opens without a filter.
						try {
							dialog.Filter = strs[0];
						}
						catch { }
						dialog.InitialDirectory = strs[1];
						dialog.Title = strs[2];
						dialog.RestoreDirectory = true;
						// The dialog is owned by info.Hwnd, not the hwnd parameter; multi-select
						// results go to ReturnStringArray and single ones to ReturnString.
						if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog(new Win32Window(info.Hwnd))) {
							if (dialog.Multiselect) {
								info.ReturnStringArray = dialog.FileNames;
							} else {
								info.ReturnString = dialog.FileName;
							}
						}
					}
					return true;
				case BarCommand.SaveFileDialog:
					using (var dialog = new System.Windows.Forms.SaveFileDialog()) {
						var options = (ScriptingDialogOptions)info.Int;
						var strs = new string[3] { string.Empty, string.Empty, string.Empty };
						if (info.Strs != null && info.Strs.Length > 2) {
							strs = new[] { info.Strs[0] ?? string.Empty, info.Strs[1] ?? string.Empty, info.Strs[2] ?? string.Empty };
						}
						try {
							dialog.Filter = strs[0];
						}
						catch { }
						dialog.InitialDirectory = strs[1];
						dialog.Title = strs[2];
						// The overwrite prompt stays on unless the option turns it off.
						dialog.OverwritePrompt = !options.HasFlag(ScriptingDialogOptions.NoOverwirtePrompt);
						dialog.RestoreDirectory = true;
						if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog(new Win32Window(info.Hwnd))) {
							info.ReturnString = dialog.FileName;
						}
					}
					return true;
				case BarCommand.FolderBrowserDialog:
					using (var dialog = new System.Windows.Forms.FolderBrowserDialog()) {
						var options = (ScriptingDialogOptions)info.Int;
						// The description and starting folder come from Strs[0] and Strs[1].
						var strs = new string[2] { info.Strs[0] ?? string.Empty, info.Strs[1] ?? string.Empty };
						dialog.Description = strs[0];
						dialog.SelectedPath = strs[1];
						dialog.ShowNewFolderButton = !options.HasFlag(ScriptingDialogOptions.NoShowNewFolderButton);
						if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog(new Win32Window(info.Hwnd))) {
							info.ReturnString = dialog.SelectedPath;
						}
					}
					return true;
				case BarCommand.RenameMultiple:
					// With no source paths the result is false, but the command still counts as
					// handled.
					if (info.Strs == null || info.Strs.Length == 0) {
						info.ReturnBoolean = false;
						return true;
					}
					var ops = (ScriptingFileOperations)info.Int;
					// A name collision either skips the item or renames it, depending on
					// NoOpForIfCollision.
					var collisionOption = ops.HasFlag(ScriptingFileOperations.NoOpForIfCollision) ? FileOperationCollision.NoOpForIfCollision : FileOperationCollision.RenameIfCollision;
					var fPreserveExtension = ops.HasFlag(ScriptingFileOperations.PreserveExtension);
					var newNames = info.Object as string[];
					// Without explicit new names, names are taken by RenameMultipleClipboard
					// instead.
					if (newNames == null || newNames.Length == 0) {
						info.ReturnBoolean = FileOperationHelper.RenameMultipleClipboard(info.Strs, fPreserveExtension, collisionOption, info.Hwnd);
					} else {
						info.ReturnBoolean = FileOperationHelper.RenameMultiple(info.Strs, newNames, fPreserveExtension, collisionOption, info.Hwnd);
					}
					return true;
				case BarCommand.CreateNewGroupFromPath:
					if (info.Strs != null) {
						// The group name is cut to MAX_NAME; when it is empty, the first available
						// item's display name is used.
						var groupName = PathString.LimitLength(info.Str, Constants.MAX_NAME);
						var idllist = new List<byte[]>();
						foreach (var path in info.Strs) {
							using (var item = new ShellItem(path)) {
								if (item.Available) {
									idllist.Add(item.IDL);
									// Only available items contribute ID lists; unavailable paths
									// are skipped silently.
									if (string.IsNullOrEmpty(groupName)) {
										groupName = item.DisplayName;
									}
								}
							}
						}
						// A null id means no group was created and the case returns false.
						var id = NewGroupOrLibraryForm.Create(groupName, idllist);
						if (id != null) {
							info.ReturnString = id;
							return true;
						}
					}
					return false;
			}
			// Commands not listed here are not handled and return false.
			return false;
		}
		#endregion
	}
}
