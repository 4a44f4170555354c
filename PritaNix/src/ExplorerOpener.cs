/*
 * Opens folders in Explorer in one of two ways: by handing item ID lists or group names to a
 * running manager window, or by recording a pending request under Volatile\Pending in the registry
 * and then launching a new Explorer window. The Perform overloads resolve an item, call Write and
 * then OpenAsync, all inside a named critical section. Read, ReadTargetView, IsDirty and
 * MultipleItems take the same section, so the pending key is never read while half written. Read
 * consumes the request by clearing the key. The Delegate overloads find a manager window, check
 * its virtual desktop and send it the data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
	/// <summary>
	/// Holds a pending request as Read rebuilds it. IDLs and ActiveIndex are set only when at least
	/// one valid item list was stored. Groups and the two group indexes are set only when at least
	/// one stored group name was found by GroupManager.TryGet. Fields that are not set keep their
	/// defaults.
	/// </summary>
	internal sealed class ExplorerOpenerData {
		public IList<ItemIDList> IDLs;
		public IList<GroupItemInfo> Groups;
		public int ActiveIndex;
		public int ActiveGroupIndex;
		public int ActiveGroupItemIndex;
	}

	internal static class ExplorerOpener {
		/// <summary>
		/// Name of the critical section shared by every member here that touches Volatile\Pending.
		/// TIMEOUT is its wait limit and also the minimum resolve timeout in tryResolve.
		/// </summary>
		const string MUTEXID = "EvbeTecOpeningFolder";
		const int TIMEOUT = 3000;
		/// <summary>
		/// Value the enumeration callback passes to SetLastError, so that a deliberate early stop
		/// of EnumWindows can be told apart from a failure.
		/// </summary>
		const int DELEGATEOPEN_SUCCESS = 536870913;

		/// <summary>
		/// Resolves the item at activeIndex and falls back to the first other item that resolves,
		/// then records and opens it. For example, with three items where item 1 fails and item 0
		/// resolves, item 0 becomes active. Argument errors and all other exceptions go to the
		/// critical exception log instead of being thrown, so callers get no failure signal.
		/// </summary>
		public static void Perform(IList<ItemIDList> idls, TargetView targetView = TargetView.None,
		IList<String> groups = null, int activeIndex = 0, bool fSkipResolution = false, bool fUseVerb2 = false) {
			try {
				if(idls == null) {
					throw new ArgumentException("idls is null ");
				}
				// Both rejected cases are caught below and only logged.
				if(idls.Count == 0 || activeIndex > idls.Count - 1) {
					throw new ArgumentException("idls count is 0 or smaller than activeIndex");
				}

				// One timeout budget is shared across all resolve attempts, and each tryResolve
				// call lowers it by the time it took.
				int timeOutLeft = Resolver.InitializeResolverLongTimeout();
				// With fSkipResolution the active item is used as it is, and no fallback search
				// runs.
				bool fResolved = fSkipResolution || tryResolve(idls[activeIndex], ref timeOutLeft);
				if(!fResolved) {
					for(int i = 0; i < idls.Count; i++) {
						if(i != activeIndex) {
							if(tryResolve(idls[i], ref timeOutLeft)) {
								activeIndex = i;
								fResolved = true;
								break;
							}
						}
					}
				}
				if(fResolved) {
					// Writing the record and opening the window happen under the lock that Read
					// takes. If the wait for the lock times out, nothing is opened.
					using(var cs = new CriticalSection(MUTEXID, TIMEOUT)) {
						if(!cs.Timeouted) {
							// With fUseVerb2 no pending record is written, and OpenAsync uses
							// OpenParentInNewWindow instead of Browse.
							if(!fUseVerb2) {
								// Group index and item index are zero because this overload
								// chooses by item list.
								Write(idls, activeIndex, groups, 0, 0, targetView);
							}
							OpenAsync(idls[activeIndex], targetView, fUseVerb2);
						}
					}
				}
			}
			catch(Exception ex) {
				DebugUtil.AppendToCriticalExceptionLog(ex);
			}
		}

		/// <summary>
		/// Opens the group at activeGroupIndex, using its item at activeIndex or else the first
		/// other item that resolves, and records all the given group names with the chosen indexes.
		/// An unknown group, an item index past the group's size and every other error are logged,
		/// not thrown.
		/// </summary>
		public static void Perform(IList<String> groups, TargetView targetView = TargetView.None, int activeGroupIndex = 0, int activeIndex = 0) {
			try {
				if(groups == null) {
					throw new ArgumentException("groups is null ");
				}
				if(groups.Count == 0 || activeGroupIndex > groups.Count - 1) {
					throw new ArgumentException("groups count is 0 or smaller than activeGroupIndex");
				}

				// A null result means GroupManager does not know the name, which leads to the No
				// such group error below.
				var idls = GroupManager.GetIdlsFromGroup(groups[activeGroupIndex]);
				if(idls != null) {
					if(idls.Count > 0 && idls.Count > activeIndex) {
						int timeOutLeft = Resolver.InitializeResolverLongTimeout();
						bool fResolved = tryResolve(idls[activeIndex], ref timeOutLeft);
						if(!fResolved) {
							for(int i = 0; i < idls.Count; i++) {
								if(i != activeIndex) {
									if(tryResolve(idls[i], ref timeOutLeft)) {
										activeIndex = i;
										fResolved = true;
										break;
									}
								}
							}
						}
						if(fResolved) {
							using(var cs = new CriticalSection(MUTEXID, TIMEOUT)) {
								if(!cs.Timeouted) {
									// No item list is recorded, so Read returns this request with
									// Groups set and IDLs left null.
									Write(null, 0, groups, activeGroupIndex, activeIndex, targetView);
									OpenAsync(idls[activeIndex], targetView);
								}
							}
						}
					}
					else {
						throw new ArgumentException("activeIndex is larger than group " + groups[activeGroupIndex] + " item count.");
					}
				}
				else {
					throw new ArgumentException("No such group: " + groups[activeGroupIndex]);
				}
			}
			catch(Exception ex) {
				DebugUtil.AppendToCriticalExceptionLog(ex);
			}
		}

		/// <summary>
		/// Offers the item lists to each known message listener window in turn, passing options and
		/// target view as extra arguments. The first listener that returns a non-zero reply takes
		/// the request, and true is returned. Nothing is written to the registry.
		/// </summary>
		public static bool PerformNew(IList<ItemIDList> idls, TargetView targetView = TargetView.None, BarCommandOptions opt = 0) {
			foreach(var hwndMessageListener in MessageListenerWindow.Handles) {
				if(IntPtr.Zero != InterProcessCommunication.SendSerializedData(
				hwndMessageListener, IntPtr.Zero, PInvoke.WM_APP + 33, idls.Select(idl => (byte[])idl).ToArray(),
				(int)opt, (int)targetView, 0)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Starts the open with Perform, then polls the ExplorerManager registry value every 100 ms
		/// until it names a live window that differs from the value read before the call. It gives
		/// up after 51 sleeps, about five seconds. Any exception yields false.
		/// </summary>
		public static bool PerformAndGet(IList<ItemIDList> idls, out IntPtr hwndExplorerManager,
		TargetView targetView = TargetView.None) {
			// Both handles start at zero, so the loop below always runs at least once, and only a
			// handle that changes during the call ends it early.
			var hwndExplorerManagerOld = hwndExplorerManager = IntPtr.Zero;
			try {
				// When the key is missing at the start, each poll reopens the root, so a key
				// created later is still seen.
				using(var key = RegistryUtil.OpenUserRoot(false)) {
					if(key != null) {
						hwndExplorerManagerOld = RegistryUtil.ReadPtr("ExplorerManager", key);
					}
					Perform(idls, targetView);

					try {
						int i = 0;
						while(!PInvoke.IsWindow(hwndExplorerManager) ||
							hwndExplorerManagerOld == hwndExplorerManager) {
							Thread.Sleep(100);
							if(key != null) {
								hwndExplorerManager = RegistryUtil.ReadPtr("ExplorerManager", key);
							}
							else {
								using(var temp = RegistryUtil.OpenUserRoot(false)) {
									if(temp != null) {
										hwndExplorerManager = RegistryUtil.ReadPtr("ExplorerManager", temp);
									}
								}
							}
							// Once i reaches 51 the loop stops, and the return below reports the
							// last value read.
							if(++i > 50) {
								break;
							}
						}
						return hwndExplorerManager != IntPtr.Zero && PInvoke.IsWindow(hwndExplorerManager);
					}
					finally {
						// This runs even when the wait failed, so any non-zero handle that was
						// read may take the foreground.
						if(hwndExplorerManager != IntPtr.Zero) {
							PInvoke.AllowSetForegroundWindow(hwndExplorerManager);
						}
					}
				}
			}
			catch(Exception) { }
			return false;
		}

		/// <summary>
		/// Uses the same polling as the item-list overload, but starts the open from group names.
		/// </summary>
		public static bool PerformAndGet(IList<string> groups, out IntPtr hwndExplorerManager,
		TargetView targetView = TargetView.None) {
			var hwndExplorerManagerOld = hwndExplorerManager = IntPtr.Zero;
			try {
				using(var key = RegistryUtil.OpenUserRoot(false)) {
					if(key != null) {
						hwndExplorerManagerOld = RegistryUtil.ReadPtr("ExplorerManager", key);
					}
					Perform(groups, targetView);

					try {
						int i = 0;
						while(!PInvoke.IsWindow(hwndExplorerManager) ||
							hwndExplorerManagerOld == hwndExplorerManager) {
							Thread.Sleep(100);
							if(key != null) {
								hwndExplorerManager = RegistryUtil.ReadPtr("ExplorerManager", key);
							}
							else {
								using(var temp = RegistryUtil.OpenUserRoot(false)) {
									if(temp != null) {
										hwndExplorerManager = RegistryUtil.ReadPtr("ExplorerManager", temp);
									}
								}
							}
							if(++i > 50) {
								break;
							}
						}
						return hwndExplorerManager != IntPtr.Zero && PInvoke.IsWindow(hwndExplorerManager);
					}
					finally {
						if(hwndExplorerManager != IntPtr.Zero) {
							PInvoke.AllowSetForegroundWindow(hwndExplorerManager);
						}
					}
				}
			}
			catch(Exception) { }
			return false;
		}

		/// <summary>
		/// Picks the view for the new window and launches Explorer. A view of None is taken from
		/// configuration: the capturing view when window capture is on, otherwise Default. For the
		/// zero view the item itself is opened. For any other view the item is not passed to
		/// Explorer; a restored or start-up folder is opened instead, or else the desktop.
		/// </summary>
		static void OpenAsync(ItemIDList idl, TargetView targetView, bool fUseVerb2 = false) {
			if(targetView == TargetView.None) {
				Config.Initialize(false);
				if(Config.Bool(Scts.CaptureWindow)) {
					targetView = (TargetView)Config.Get(Scts.CapturingView);
				}
				else {
					targetView = TargetView.Default;
				}
			}

			if(targetView == 0) {
				using(var si = new ShellItem((byte[])idl, false)) {
					// The verb is OpenParentInNewWindow when fUseVerb2 is set, otherwise Browse.
					WindowUtil.OpenExplorerWithVerb(si, fUseVerb2 ? FolderVerb.OpenParentInNewWindow : FolderVerb.Browse);
				}
			}
			else {
				// When ExplorerProcessCaptor holds a recorded selection, the target view is stored
				// with it.
				if(!String.IsNullOrEmpty(ExplorerProcessCaptor.ReadSelection(true))) {
					ExplorerProcessCaptor.WriteSelectionView(targetView);
				}
				// The desktop is used only when no restored or start-up folder could be opened.
				if(!openStartupsInDefaultView()) {
					using(var defaultFolder = DefaultFolder) {
						WindowUtil.OpenExplorerWithVerb(defaultFolder, fUseVerb2 ? FolderVerb.OpenParentInNewWindow : FolderVerb.Browse);
					}
				}
			}
		}

		/// <summary>
		/// Replaces the pending request by first deleting every existing subkey and value, so only
		/// the latest request is stored. Item lists become binary values named 0, 1 and so on,
		/// counted over valid lists only. With three lists where the second is invalid, the values
		/// are named 0 and 1. The unnamed default value holds activeIndex.
		/// </summary>
		static void Write(IList<ItemIDList> idls, int activeIndex, IList<String> groups, int activeGroupIndex,
		int activeGroupItemIndex, TargetView targetView) {
			// Opened writable and created if absent. Both callers hold the MUTEXID critical
			// section around this call.
			using(var volatileKey = RegistryUtil.OpenUserRoot(@"Volatile\Pending", true, true)) {
				volatileKey.DeleteAllSubKeyTrees();
				volatileKey.DeleteAllValues();
				if(idls != null) {
					using(var idlsKey = volatileKey.CreateSubKey("IDLs")) {
						int end = 0;
						foreach(var idl in idls) {
							if(idl.IsValid) {
								idlsKey.SetValue(end.ToString(), (byte[])idl, RegistryValueKind.Binary);
								end++;
							}
						}
						idlsKey.SetValue(String.Empty, activeIndex);
					}
				}
				// An empty group list writes no Groups subkey, so Read then finds no group data.
				if(groups != null && groups.Count > 0) {
					using(var groupsKey = volatileKey.CreateSubKey("Groups")) {
						groupsKey.SetValue("Groups", groups.ToArray());
						groupsKey.SetValue("GroupIndex", activeGroupIndex);
						groupsKey.SetValue("Index", activeGroupItemIndex);
					}
				}
				// Written in every case, so ReadTargetView sees a view even for a request with no
				// items.
				volatileKey.SetValue("TargetView", (int)targetView);
			}
		}

		static ShellItem DefaultFolder {
			get {
				return ShellItem.Desktop;
			}
		}

		/// <summary>
		/// Opens one folder in a new window and reports whether it did. Restored tabs come first
		/// when restoring is enabled and either always applies or no Explorer instance is counted.
		/// When that yields nothing, the first item of the first start-up group is tried. False
		/// means neither source produced a folder.
		/// </summary>
		static bool openStartupsInDefaultView() {
			Config.Initialize(false);
			if(Config.Bool(Scts.RestoreTabs) &&
				(Config.Bool(Scts.RestoreAlways) || InstanceManager.ExplorerCount == 0)) {

				int index;
				var datas = RestorationData.Get(true, out index, TargetView.Default);
				// If this check fails, the code falls through to the start-up group.
				if(datas.Count > 0 && datas.Count > index) {
					using(var si = new ShellItem(datas[index].IDL, false)) {
						WindowUtil.OpenExplorerWithVerb(si, FolderVerb.OpenNewWindow);
						return true;
					}
				}
			}
			var startups = GroupManager.GetStartUps();
			if(startups != null && startups.Length != 0) {
				var idls = GroupManager.GetIdlsFromGroup(startups[0]);
				if(idls != null && idls.Count > 0) {
					using(var si = new ShellItem((byte[])idls[0], false)) {
						WindowUtil.OpenExplorerWithVerb(si, FolderVerb.OpenNewWindow);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Resolves idl silently and returns whether the resulting item is available. The timeout
		/// given to ShellItem never drops below TIMEOUT, even when the shared budget is used up.
		/// The finally block subtracts the elapsed seconds, rounded by QMath.Round, from
		/// timeOutLeft, even when resolving throws.
		/// </summary>
		static bool tryResolve(ItemIDList idl, ref int timeOutLeft) {
			var startTime = DateTime.Now;
			try {
				using(var si = new ShellItem(idl, IntPtr.Zero, ResolveOption.Silent, Math.Max(timeOutLeft, TIMEOUT))) {
					return si.Available;
				}
			}
			finally {
				timeOutLeft -= QMath.Round((DateTime.Now - startTime).TotalSeconds);
			}
		}

		/// <summary>
		/// Convenience overload that discards the manager window handle.
		/// </summary>
		public static bool Delegate(IList<ItemIDList> idls, Point pntScreen, TargetView targetView = TargetView.None, BarCommandOptions opt = 0) {
			IntPtr hwndExplorerManager;
			return Delegate(idls, pntScreen, out hwndExplorerManager, targetView, opt);
		}

		/// <summary>
		/// ExplorerManagerに他プロセスからメッセージを送ったりすると
		/// Explorerが応答なしになることがある。
		/// MessageListenerから送れば大丈夫でした。
		/// </summary>
		public unsafe static bool Delegate(IList<ItemIDList> idls, Point pntScreen, out IntPtr hwndExplorerManager,
		TargetView targetView = TargetView.None, BarCommandOptions opt = 0) {
			// Hands item lists to a running manager window instead of opening a new one. It tries
			// the handle stored as ExplorerManager first, then any listener window found by
			// enumeration. On success the handle is returned, and the window is moved to pntScreen
			// when a point is given and MoveCaptorWindow is on. Failures and exceptions return
			// false with a zero handle.
			hwndExplorerManager = IntPtr.Zero;
			try {
				// レジストリにあるのにはメッセージを飛ばす
				using(var key = RegistryUtil.OpenUserRoot(false)) {
					if(key != null) {
						IntPtr hwnd = RegistryUtil.ReadPtr("ExplorerManager", key);
						// The availability check runs first because ProcessVirtualDesktop may move
						// the window to the current desktop as a side effect.
						if(WindowUtil.IsExplorerManagerAvailable(hwnd) && ProcessVirtualDesktop(hwnd)) {
							// このプロセスではAllowSetForegroundWindow()を呼んでいないが、呼び出しはクエリされます。
							PInvoke.AllowSetForegroundWindow(hwnd);
							// Message 16 carries the item lists. A zero reply drops through to the
							// enumeration path below.
							if(IntPtr.Zero != InterProcessCommunication.SendSerializedData(
							hwnd, IntPtr.Zero, 16, QExtensionMethods.ToByteArray(idls),
							(int)opt, (int)targetView, 0)) {
								if(pntScreen != Point.Empty) {
									Config.Initialize(false);
									if(Config.Bool(Scts.MoveCaptorWindow)) {
										// フォアグラウンドウインドウを移動するのはタブの復元が遅れるのでPing
										WindowUtil.MoveWindow(hwnd, pntScreen);
									}
								}
								hwndExplorerManager = hwnd;
								return true;
							}
						}
					}
				}
				// 見つからなかったらpendingを設定してもなお開いていない窓(イベント間に合わない窓)を探しに行く
				// 以下のコードはEnumWindowsの使い方が間違ってない事も確認できる
				EnumWindowsInfo info;
				EnumWndProc callback = enumWndProc_FirstMessageListenerWindow;
				// A false result with the DELEGATEOPEN_SUCCESS error means the callback found a
				// window and stopped on purpose. info is a stack local passed by address, so it
				// stays valid until EnumWindows returns.
				bool fFound = !PInvoke.EnumWindows(callback, new IntPtr(&info)) &&
				Marshal.GetLastWin32Error() == DELEGATEOPEN_SUCCESS;
				// Keeps the delegate from being collected while native code may still call it.
				GC.KeepAlive(callback);
				if(fFound) {
					// このプロセスではAllowSetForegroundWindow()を呼んでいないが、呼び出しはクエリされます。
					PInvoke.AllowSetForegroundWindow(info.ptr);
					if(IntPtr.Zero != InterProcessCommunication.SendSerializedData(
					info.ptr, IntPtr.Zero, 16, QExtensionMethods.ToByteArray(idls),
					(int)opt, (int)targetView, 0)) {
						if(pntScreen != Point.Empty) {
							Config.Initialize(false);
							if(Config.Bool(Scts.MoveCaptorWindow)) {
								// フォアグラウンドウインドウを移動するのはタブの復元が遅れるのでPing
								WindowUtil.MoveWindow(info.ptr, pntScreen);
							}
						}
						hwndExplorerManager = info.ptr;
						return true;
					}
				}
			}
			catch(Exception) { }
			return false;
		}

		/// <summary>
		/// Convenience overload that discards the manager window handle.
		/// </summary>
		public static bool Delegate(IList<string> groups, Point pntScreen, TargetView targetView = TargetView.None, BarCommandOptions opt = 0) {
			IntPtr hwndExplorerManager;
			return Delegate(groups, pntScreen, out hwndExplorerManager, targetView, opt);
		}

		public unsafe static bool Delegate(IList<string> groups, Point pntScreen, out IntPtr hwndExplorerManager,
		TargetView targetView = TargetView.None, BarCommandOptions opt = 0) {
			// Same search as the item-list overload, but message 17 carries the group names as a
			// string array.
			hwndExplorerManager = IntPtr.Zero;
			try {
				using(var key = RegistryUtil.OpenUserRoot(false)) {
					if(key != null) {
						IntPtr hwnd = RegistryUtil.ReadPtr("ExplorerManager", key);
						if(WindowUtil.IsExplorerManagerAvailable(hwnd) && ProcessVirtualDesktop(hwnd)) {
							// このプロセスではAllowSetForegroundWindow()を呼んでいないが、呼び出しはクエリされます。
							PInvoke.AllowSetForegroundWindow(hwnd);
							if(IntPtr.Zero != InterProcessCommunication.SendSerializedData(
							hwnd, IntPtr.Zero, 17, groups.ToArray(), (int)opt, (int)targetView, 0)) {
								if(pntScreen != Point.Empty) {
									Config.Initialize(false);
									if(Config.Bool(Scts.MoveCaptorWindow)) {
										// フォアグラウンドウインドウを移動するのはタブの復元が遅れるのでPing
										WindowUtil.MoveWindow(hwnd, pntScreen);
									}
								}
								hwndExplorerManager = hwnd;
								return true;
							}
						}
					}
				}
				// 見つからなかったらpendingを設定してもなお開いていない窓(イベント間に合わない窓)を探しに行く
				// 以下のコードはEnumWindowsの使い方が間違ってない事も確認できる
				EnumWindowsInfo info;
				EnumWndProc callback = enumWndProc_FirstMessageListenerWindow;
				bool fFound = !PInvoke.EnumWindows(callback, new IntPtr(&info)) &&
				Marshal.GetLastWin32Error() == DELEGATEOPEN_SUCCESS;
				GC.KeepAlive(callback);
				if(fFound) {
					// このプロセスではAllowSetForegroundWindow()を呼んでいないが、呼び出しはクエリされます。
					PInvoke.AllowSetForegroundWindow(info.ptr);
					if(IntPtr.Zero != InterProcessCommunication.SendSerializedData(
					info.ptr, IntPtr.Zero, 17, groups.ToArray(), (int)opt, (int)targetView, 0)) {
						if(pntScreen != Point.Empty) {
							Config.Initialize(false);
							if(Config.Bool(Scts.MoveCaptorWindow)) {
								// フォアグラウンドウインドウを移動するのはタブの復元が遅れるのでPing
								WindowUtil.MoveWindow(info.ptr, pntScreen);
							}
						}
						hwndExplorerManager = info.ptr;
						return true;
					}
				}
			}
			catch(Exception) { }
			return false;
		}

		/// <summary>
		/// Callback for EnumWindows. For each window titled as a message listener, it sends a ping
		/// and treats the reply as that listener's manager window. The first manager that is
		/// available and passes the desktop check is written through lParam, and returning false
		/// stops the enumeration. Every other window returns true, so the search continues.
		/// </summary>
		static unsafe bool enumWndProc_FirstMessageListenerWindow(IntPtr hwnd, IntPtr lParam) {
			if(PInvoke.GetWindowText(hwnd) == "EvbeTecMessageListenerWindow") {
				// Pingだけ送ってアクティブな窓があるか調べる
				IntPtr hwndExplorerManager = PInvoke.SendMessage(hwnd, PInvoke.WM_APP + 13, IntPtr.Zero, IntPtr.Zero);
				if(WindowUtil.IsExplorerManagerAvailable(hwndExplorerManager) && ProcessVirtualDesktop(hwndExplorerManager)) {
					EnumWindowsInfo* info = (EnumWindowsInfo*)(void*)lParam;
					info->ptr = hwndExplorerManager;
					PInvoke.SetLastError(DELEGATEOPEN_SUCCESS);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Decides whether a manager window may take a request, given virtual desktops. It returns
		/// true before Windows 10, when the setting is 1, when no desktop manager is available, or
		/// when the window is on the current desktop. Otherwise a setting of 0 returns false, 2
		/// moves the window here and returns true, and any other value returns true.
		/// </summary>
		static bool ProcessVirtualDesktop(IntPtr hwndExplorerManager) {
			if(QEnvironment.IsWindows10AndLater) {
				int method = Config.Get(Scts.HowToCaptureVirtualDesktop);
				if(method == 1) {
					return true;
				}
				using(var vDManager = ComObjectProviders.CreateVirtualDesktopManager()) {
					if(vDManager != null) {
						bool fOnCurrentDesktop;
						// Asks the manager, through a custom message, for the Explorer window
						// whose desktop is checked.
						IntPtr hwndExplorerTopMost = PInvoke.SendMessage(hwndExplorerManager, 0xBA00, 7, 0);
						vDManager.Instance.IsWindowOnCurrentVirtualDesktop(hwndExplorerTopMost, out fOnCurrentDesktop);
						if(!fOnCurrentDesktop) {
							// そもそも操作を受け付けない設定だったら何もしない
							if(method == 0) {
								return false;
							}
							else if(method == 2) {
								// A temporary window is shown so that its desktop id, the current
								// one, can be read. If that query fails, nothing is moved but true
								// is still returned.
								using(var window = new CurrentDesktopRetriever()) {
									window.Show();
									Guid guid;
									if(MCR.SUCCEEDED(vDManager.Instance.GetWindowDesktopId(window.Handle, out guid))) {
										vDManager.Instance.MoveWindowToDesktop(hwndExplorerTopMost, guid);
									}
									return true;
								}
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Consumes the pending request by reading group data and item lists under the shared
		/// critical section. The finally block then deletes every subkey and value, even when
		/// reading throws or finds nothing. Returns null on lock timeout, a missing key, nothing
		/// usable, or an exception.
		/// </summary>
		public static ExplorerOpenerData Read() {
			try {
				using(var cs = new CriticalSection(MUTEXID, TIMEOUT)) {
					if(!cs.Timeouted) {
						// Opened writable because the key is cleared afterwards.
						using(var volatileKey = RegistryUtil.OpenUserRoot(@"Volatile\Pending", true)) {
							if(volatileKey != null) {
								var data = new ExplorerOpenerData();
								try {
									// まず、グループから読み出しを試みる
									using(var key = volatileKey.OpenSubKey("Groups")) {
										if(key != null) {
											string[] groups = key.GetValue("Groups") as string[];
											if(groups != null) {
												var groupItemInfos = new List<GroupItemInfo>();
												foreach(var item in groups) {
													GroupItemInfo groupItemInfo;
													// Unknown group names are skipped. If none is known,
													// no group data is returned.
													if(GroupManager.TryGet(item, out groupItemInfo)) {
														groupItemInfos.Add(groupItemInfo);
													}
												}
												if(groupItemInfos.Count > 0) {
													int groupIndex = RegistryUtil.GetValueSafe(key, "GroupIndex", 0);
													int index = RegistryUtil.GetValueSafe(key, "Index", 0);
													data.Groups = groupItemInfos;
													data.ActiveGroupIndex = groupIndex;
													data.ActiveGroupItemIndex = index;
												}
											}
										}
									}
									using(var key = volatileKey.OpenSubKey("IDLs")) {
										if(key != null) {
											int activeIndex = 0;
											var idls = new List<ItemIDList>();
											// The unnamed default value holds the active index
											// written by Write, and every named value is an item
											// list.
											foreach(var valuename in key.GetValueNames()) {
												if(String.IsNullOrEmpty(valuename)) {
													activeIndex = RegistryUtil.GetValueSafe(key, String.Empty, 0);
												}
												else {
													var idl = (ItemIDList)(key.GetValue(valuename, null) as byte[]);
													if(idl != null && idl.IsValid) {
														idls.Add(idl);
													}
												}
											}
											if(idls.Count > 0) {
												data.IDLs = idls;
												data.ActiveIndex = activeIndex;
											}
										}
									}
									// The finally block still runs after this return, so the
									// record is cleared once it has been handed back.
									if(data.Groups != null || data.IDLs != null) {
										return data;
									}
								}
								finally {
									volatileKey.DeleteAllSubKeyTrees();
									volatileKey.DeleteAllValues();
								}
							}
						}
					}
				}
			}
			catch(Exception) { }
			return null;
		}

		/// <summary>
		/// Reads the target view without consuming the request. A missing TargetView value reads as
		/// -1 cast to TargetView. A timeout, a missing key or an exception gives None.
		/// </summary>
		public static TargetView ReadTargetView() {
			try {
				using(var cs = new CriticalSection(MUTEXID, TIMEOUT)) {
					if(!cs.Timeouted) {
						using(var volatileKey = RegistryUtil.OpenUserRoot(@"Volatile\Pending", false)) {
							if(volatileKey != null) {
								return (TargetView)RegistryUtil.GetValueSafe(volatileKey, "TargetView", -1);
							}
						}
					}
				}
			}
			catch(Exception) { }
			return TargetView.None;
		}

		/// <summary>
		/// True when the pending key has any subkey, that is, a stored item list or group record.
		/// The key is left unchanged.
		/// </summary>
		public static bool IsDirty {
			get {
				try {
					using(var cs = new CriticalSection(MUTEXID, TIMEOUT)) {
						if(!cs.Timeouted) {
							using(var volatileKey = RegistryUtil.OpenUserRoot(@"Volatile\Pending", false)) {
								if(volatileKey != null) {
									var subNames = volatileKey.GetSubKeyNames();
									return subNames != null && subNames.Length != 0;
								}
							}
						}
					}
				}
				catch(Exception) { }
				return false;
			}
		}

		/// <summary>
		/// The IDLs subkey holds one value per list plus the unnamed active-index value, so more
		/// than two names means at least two lists. For example, two lists give three names. Groups
		/// are checked only when there is no IDLs subkey, and any group value counts as multiple.
		/// </summary>
		public static bool MultipleItems {
			get {
				try {
					using(var cs = new CriticalSection(MUTEXID, TIMEOUT)) {
						if(!cs.Timeouted) {
							using(var volatileKey = RegistryUtil.OpenUserRoot(@"Volatile\Pending\IDLs", false)) {
								if(volatileKey != null) {
									string[] values = volatileKey.GetValueNames();
									return values != null && values.Length > 2;
								}
							}
							using(var volatileKey = RegistryUtil.OpenUserRoot(@"Volatile\Pending\Groups", false)) {
								if(volatileKey != null) {
									var values = volatileKey.GetValueNames();
									return values != null && values.Length != 0;
								}
							}
						}
					}
				}
				catch(Exception) { }
				return false;
			}
		}

		/// <summary>
		/// Opens the restored folder at the saved index, or the first one when the index is out of
		/// range. The three InstanceManager restoring flags are set before the window opens. Does
		/// nothing when there is no restoration data.
		/// </summary>
		public static void Restore() {
			int index;
			var datas = RestorationData.Get(false, out index, TargetView.Default);
			if(datas.Count > 0) {
				using(var si = new ShellItem((-1 < index && index < datas.Count ? datas[index] : datas[0]).IDL, false)) {
					InstanceManager.NowRestoringWindow = true;
					InstanceManager.NowRestoringWindow2nd = true;
					InstanceManager.NowRestoringWindow3rd = true;
					WindowUtil.OpenExplorerWithVerb(si, FolderVerb.OpenNewWindow, false);
				}
			}
		}
	}
}
