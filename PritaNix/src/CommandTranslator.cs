/*
 * Turns script-level commands into bar commands for an Explorer window, sends them through a
 * remote object and turns the replies into script values. InvokeCommand picks one of two routes:
 * values above 0x7000 are sent as raw bar commands with no arguments, and smaller values index
 * ScriptingCommandTable to find the bar command. It then fills a CommandInfoBase from up to three
 * loosely typed script arguments and passes it to InvokeCommandInternal. After each call, the
 * remote object's Return* properties hold the reply, which the case reads at once and sometimes
 * wraps as a tab through window.CreateTab. Static helpers turn QCollection arguments into string
 * arrays or IDL lists, and turn Tab objects, nulls or numbers into tab IDs.
 */
namespace PritaNix {
    using QTPlugin;
    using PritaNix.Interop;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// Most commands go through remoteObject. A few are handled in this process instead: NewWindow,
    /// BrowseFolderAndOpenNew, Group, DebugGetType, ComputeFileHash and the launch step of Run.
    /// </summary>
    internal sealed class CommandTranslator {
        private ExplorerManager explorerManager;
        /// <summary>
        /// InvokeCommandInternal sends requests through this object, and its Return* and
        /// ExceptionString properties are read after each send. Each case reads the reply right
        /// after its own call.
        /// </summary>
        private ScriptingRemoteObject remoteObject;

        /// <summary>
        /// Only the explorer manager is stored here; remoteObject is assigned by the other
        /// constructor alone.
        /// </summary>
        public CommandTranslator(ExplorerManager explorerManager) {
            this.explorerManager = explorerManager;
        }

        /// <summary>
        /// The RemoteObject reference is read once, here, so this instance keeps using that object
        /// even if the client's property later returns a different one.
        /// </summary>
        public CommandTranslator(ScriptingRemoteClient remoteClient) {
            this.remoteObject = remoteClient.RemoteObject;
        }

        /// <summary>
        /// arg1 to arg3 mean different things per command, and each case converts only the ones it
        /// uses. The method returns null when nothing is returned explicitly: for raw bar commands,
        /// for negative or out-of-range indexes, for cases that end with break, and for command
        /// values with no case.
        /// </summary>
        public object InvokeCommand(Scripting.Window window, ScriptingCommand command, object arg1, object arg2, object arg3) {
            // Every remote call in this method targets this handle. It is also passed to
            // AppLauncher.Execute in the Run case.
            IntPtr hwndExplorerManger = window.Handle;
            // For example, a value of 0x7001 is cast straight to BarCommand 0x7001 and sent with
            // no arguments. A value of exactly 0x7000 takes the table branch instead.
            if (((int)command) > 0x7000) {
                CommandInfoBase info = new CommandInfoBase((BarCommand)((int)command));
                this.InvokeCommandInternal(hwndExplorerManger, info);
            }
            else {
                int index = (int)command;
                // The index must be non-negative and inside the table; any other value falls
                // through to the final return of null without sending anything.
                if ((index >= 0) && (ScriptingCommandTable.Items.Length > index)) {
                    BarCommand barCommand = ScriptingCommandTable.Items[index];
                    CommandInfoBase info2 = new CommandInfoBase(barCommand);
                    // The switch tests the scripting command, while info2.Command already holds
                    // the mapped bar command. NewTab and SetCurrentView overwrite that mapped
                    // command.
                    switch (command) {
                        case ScriptingCommand.GoBack:
                        case ScriptingCommand.GoForward: {
                            // arg1 must convert to an int, which is sent as Int.
                            info2.Int = ScriptingHelper.EnsureArg<int>(arg1);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        // These commands take no arguments and give no result; only the mapped bar
                        // command is sent.
                        case ScriptingCommand.GoBackToFirst:
                        case ScriptingCommand.GoForwardToLast:
                        case ScriptingCommand.GoUpOneLevel:
                        case ScriptingCommand.CloseWindow:
                        case ScriptingCommand.Maximize:
                        case ScriptingCommand.Minimize:
                        case ScriptingCommand.Restore:
                        case ScriptingCommand.MergeAllWindows:
                        case ScriptingCommand.MaximizeHorizontaly:
                        case ScriptingCommand.SetClipboardSelectionPaths:
                        case ScriptingCommand.SetClipboardSelectionNames:
                        case ScriptingCommand.SetClipboardCurrentPath:
                        case ScriptingCommand.SetClipboardCurrentName:
                        case ScriptingCommand.SetClipboardSelectionHashes:
                        case ScriptingCommand.SetClipboardAllTabPaths: {
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        // No arguments are sent, and the int reply is turned into a tab object by
                        // window.CreateTab.
                        case ScriptingCommand.SearchFolder:
                        case ScriptingCommand.ActivateRecentTab:
                        case ScriptingCommand.UndoClosedTab:
                        case ScriptingCommand.RestoreTabs: {
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return window.CreateTab(this.remoteObject.ReturnInt32);
                        }
                        case ScriptingCommand.OpenInPlace: {
                            // The path is turned into an IDL. If it cannot be resolved (Available
                            // is false), nothing is sent and null is returned. The wrapper is
                            // disposed after the send in either case.
                            IDLWrapper wrapper = new IDLWrapper(ScriptingHelper.EnsureArg<string>(arg1));
                            try {
                                if (wrapper.Available) {
                                    info2.IDL = wrapper.IDL;
                                    this.InvokeCommandInternal(hwndExplorerManger, info2);
                                }
                            }
                            finally {
                                if (wrapper != null) {
                                    wrapper.Dispose();
                                }
                            }
                            break;
                        }
                        // arg1 may be a QCollection of paths or a single path. For a collection,
                        // paths that do not resolve are dropped. For example, three paths with one
                        // unresolvable send NewTabs with two IDLs, and if none resolve, nothing is
                        // sent and null is returned.
                        case ScriptingCommand.NewTab: {
                            List<byte[]> list = extractQCollectionToIDLists(arg1);
                            if (list != null) {
                                if (list.Count > 0) {
                                    // With a collection, the command becomes NewTabs so that the
                                    // whole list goes in IDLs; a single path keeps the command
                                    // from the table.
                                    info2.Command = BarCommand.NewTabs;
                                    info2.IDLs = list;
                                    this.InvokeCommandInternal(hwndExplorerManger, info2);
                                    // Only one tab object is returned, built from the single int
                                    // reply, even when several paths were sent.
                                    return window.CreateTab(this.remoteObject.ReturnInt32);
                                }
                            }
                            else {
                                // Reached when arg1 is not a QCollection. A path that does not
                                // resolve sends nothing and returns null.
                                IDLWrapper wrapper2 = new IDLWrapper(ScriptingHelper.EnsureArg<string>(arg1));
                                try {
                                    if (wrapper2.Available) {
                                        info2.IDL = wrapper2.IDL;
                                        this.InvokeCommandInternal(hwndExplorerManger, info2);
                                        return window.CreateTab(this.remoteObject.ReturnInt32);
                                    }
                                }
                                finally {
                                    if (wrapper2 != null) {
                                        wrapper2.Dispose();
                                    }
                                }
                            }
                            break;
                        }
                        // A null arg2 sends -1 as the position. arg3 is parsed into
                        // BarCommandOptions. Unlike NewTab, the reply comes back as a raw int, not
                        // a tab object.
                        case ScriptingCommand.NewTabAt: {
                            IDLWrapper wrapper3 = new IDLWrapper(ScriptingHelper.EnsureArg<string>(arg1));
                            try {
                                if (wrapper3.Available) {
                                    info2.IDL = wrapper3.IDL;
                                    if (ScriptingHelper.IsArgNull(arg2)) {
                                        info2.Int = -1;
                                    }
                                    else {
                                        info2.Int = ScriptingHelper.EnsureArg<int>(arg2);
                                    }
                                    info2.Options = ScriptingHelper.ParseEnum<BarCommandOptions>(arg3, true);
                                    this.InvokeCommandInternal(hwndExplorerManger, info2);
                                    return this.remoteObject.ReturnInt32;
                                }
                            }
                            finally {
                                if (wrapper3 != null) {
                                    wrapper3.Dispose();
                                }
                            }
                            break;
                        }
                        // Opening a window goes through a new Scripting instance, not through the
                        // remote object or this window.
                        case ScriptingCommand.NewWindow: {
                            return new Scripting().OpenWindow(arg1);
                        }
                        // Unlike OpenInPlace, the command is sent even when the path does not
                        // resolve, just without an IDL. The reply is always wrapped as a tab.
                        case ScriptingCommand.BrowseFolder: {
                            IDLWrapper wrapper4 = new IDLWrapper(ScriptingHelper.EnsureArg<string>(arg1));
                            try {
                                if (wrapper4.Available) {
                                    info2.IDL = wrapper4.IDL;
                                }
                                this.InvokeCommandInternal(hwndExplorerManger, info2);
                                return window.CreateTab(this.remoteObject.ReturnInt32);
                            }
                            finally {
                                if (wrapper4 != null) {
                                    wrapper4.Dispose();
                                }
                            }
                        }
                        case ScriptingCommand.BrowseFolderAndOpenNew: {
                            // arg1 to arg3 are ignored; a new Scripting instance runs the same
                            // command with null arguments.
                            return new Scripting().InvokeCommand((object)ScriptingCommand.BrowseFolderAndOpenNew, null, null);
                        }
                        // arg2 chooses the method: OpenGroupWindow when true, OpenGroup when
                        // false. Both are given arg1 unchanged.
                        case ScriptingCommand.Group: {
                            if (ScriptingHelper.EnsureArg<bool>(arg2)) {
                                return new Scripting().OpenGroupWindow(arg1);
                            }
                            return new Scripting().OpenGroup(arg1);
                        }
                        // arg1 is taken as a plain int through EnsureArg, not through
                        // makeIDFromArg as SetActiveTab does, so a Tab object or null is not
                        // handled that way here.
                        case ScriptingCommand.ActivateTabByIndex: {
                            info2.Int = ScriptingHelper.EnsureArg<int>(arg1);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return window.CreateTab(this.remoteObject.ReturnInt32);
                        }
                        // The bool is sent as a fixed code: false sends 0x10000 and true sends
                        // 0x10001.
                        case ScriptingCommand.SwapTabs: {
                            bool flag = ScriptingHelper.EnsureArg<bool>(arg1);
                            if (!flag) {
                                info2.Int = 0x10000;
                            }
                            else {
                                info2.Int = 0x10001;
                            }
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        case ScriptingCommand.SetActiveTab: {
                            // arg1 may be a Tab, null (sent as -1) or an int ID; see
                            // makeIDFromArg.
                            info2.Int = makeIDFromArg(arg1);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return window.CreateTab(this.remoteObject.ReturnInt32);
                        }
                        case ScriptingCommand.CloseTab: {
                            info2.Int = makeIDFromArg(arg1);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            // The reply is returned as a raw int, not wrapped as a tab.
                            return this.remoteObject.ReturnInt32;
                        }
                        // Each takes one tab reference and returns the boolean reply.
                        case ScriptingCommand.CloseAllButOne:
                        case ScriptingCommand.GoBackTab:
                        case ScriptingCommand.GoForwardTab: {
                            info2.Int = makeIDFromArg(arg1);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return this.remoteObject.ReturnBoolean;
                        }
                        // Each takes a tab reference in arg1 and a bool in arg2, and returns
                        // nothing.
                        case ScriptingCommand.LockTab:
                        case ScriptingCommand.DeleteTab:
                        case ScriptingCommand.ClipboardTab: {
                            info2.Int = makeIDFromArg(arg1);
                            info2.Bool = ScriptingHelper.EnsureArg<bool>(arg2);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        case ScriptingCommand.CloneTab: {
                            info2.Int = makeIDFromArg(arg1);
                            info2.Bool = ScriptingHelper.EnsureArg<bool>(arg2);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            // The reply int is wrapped as a tab object for the clone.
                            return window.CreateTab(this.remoteObject.ReturnInt32);
                        }
                        case ScriptingCommand.IsTabLocked: {
                            info2.Int = makeIDFromArg(arg1);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            // The boolean is returned only when ReturnInt32 is 0. Any other value
                            // breaks out, so the script gets null rather than false.
                            if (this.remoteObject.ReturnInt32 == 0) {
                                return this.remoteObject.ReturnBoolean;
                            }
                            break;
                        }
                        // All three send a tab reference and return the string reply. Only
                        // CreateGroupFromTab also reads arg2 as Str and arg3 as Bool.
                        case ScriptingCommand.GetTabText:
                        case ScriptingCommand.GetTabPath:
                        case ScriptingCommand.CreateGroupFromTab: {
                            info2.Int = makeIDFromArg(arg1);
                            if (command == ScriptingCommand.CreateGroupFromTab) {
                                info2.Str = ScriptingHelper.EnsureArg<string>(arg2);
                                info2.Bool = ScriptingHelper.EnsureArg<bool>(arg3);
                            }
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return this.remoteObject.ReturnString;
                        }
                        // These queries send no arguments and return the string reply.
                        case ScriptingCommand.GetWindowText:
                        case ScriptingCommand.GetCurrentPath: {
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return this.remoteObject.ReturnString;
                        }
                        // These queries send no arguments and return the int reply.
                        case ScriptingCommand.WindowState:
                        case ScriptingCommand.GetCurrentView: {
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return this.remoteObject.ReturnInt32;
                        }
                        // Each sends arg1 as a bool and returns nothing.
                        case ScriptingCommand.SetWindowTopmost:
                        case ScriptingCommand.MinimizeToTasktray:
                        case ScriptingCommand.DeleteSelectedFiles: {
                            info2.Bool = ScriptingHelper.EnsureArg<bool>(arg1);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        // No arguments are sent. All three return the boolean reply, including the
                        // toggle.
                        case ScriptingCommand.IsWindowTopmost:
                        case ScriptingCommand.IsWindowInTasktray:
                        case ScriptingCommand.ToggleTabBarUpDown: {
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return this.remoteObject.ReturnBoolean;
                        }
                        // arg1 is sent as an int, and nothing is returned.
                        case ScriptingCommand.SetWindowTransparency: {
                            info2.Int = ScriptingHelper.EnsureArg<int>(arg1);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        case ScriptingCommand.Search:
                        case ScriptingCommand.Filter: {
                            // Null is rejected before conversion. An empty string still passes
                            // this check and is sent.
                            if (ScriptingHelper.IsArgNull(arg1)) {
                                throw new ArgumentException("The parameter is not valid for the command.");
                            }
                            info2.Str = ScriptingHelper.EnsureArg<string>(arg1);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        case ScriptingCommand.SetFocusTo: {
                            // The name or value in arg1 is parsed into FocusableWindow and sent as
                            // its int value.
                            info2.Int = (int)ScriptingHelper.ParseEnum<FocusableWindow>(arg1, true);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        case ScriptingCommand.CloseLeftRight: {
                            // The bool is sent as a fixed code: true sends 0x10007 and false sends
                            // 0x10008.
                            info2.Int = ScriptingHelper.EnsureArg<bool>(arg1) ? 0x10007 : 0x10008;
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        // All three parse arg1 into Toolbar. Only IsToolbarVisible returns the
                        // boolean reply; the other two return null.
                        case ScriptingCommand.ShrinkToolbar:
                        case ScriptingCommand.ExpandToolbar:
                        case ScriptingCommand.IsToolbarVisible: {
                            info2.Int = (int)ScriptingHelper.ParseEnum<Toolbar>(arg1, true);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            if (command == ScriptingCommand.IsToolbarVisible) {
                                return this.remoteObject.ReturnBoolean;
                            }
                            break;
                        }
                        case ScriptingCommand.ShowToolbar: {
                            // Same Toolbar parsing, with arg2 sent as a bool.
                            info2.Int = (int)ScriptingHelper.ParseEnum<Toolbar>(arg1, true);
                            info2.Bool = ScriptingHelper.EnsureArg<bool>(arg2);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        case ScriptingCommand.GetTabs: {
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            // The int array reply is returned as is, not turned into tab objects.
                            return this.remoteObject.ReturnInt32Array;
                        }
                        case ScriptingCommand.GetActiveTab: {
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return this.remoteObject.ReturnInt32;
                        }
                        case ScriptingCommand.GetSelectionForTab: {
                            // arg1 goes through EnsureArg<int> rather than makeIDFromArg, so the
                            // Tab and null handling of makeIDFromArg does not apply.
                            info2.Int = ScriptingHelper.EnsureArg<int>(arg1);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return this.remoteObject.ReturnStringArray;
                        }
                        case ScriptingCommand.SetSelectionForTab: {
                            // arg2 must convert to a string array, which is sent as Strs.
                            info2.Int = ScriptingHelper.EnsureArg<int>(arg1);
                            info2.Strs = ScriptingHelper.EnsureArg<string[]>(arg2);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        case ScriptingCommand.NavigateTabTo: {
                            info2.Int = ScriptingHelper.EnsureArg<int>(arg1);
                            // A non-string arg2 becomes null through the as cast, so it returns
                            // false just like a null or empty path, and nothing is sent.
                            string path = arg2 as string;
                            if (!string.IsNullOrEmpty(path)) {
                                // A path that does not resolve still sends the command, only
                                // without an IDL.
                                IDLWrapper wrapper5 = new IDLWrapper(path);
                                try {
                                    if (wrapper5.Available) {
                                        info2.IDL = wrapper5.IDL;
                                    }
                                }
                                finally {
                                    if (wrapper5 != null) {
                                        wrapper5.Dispose();
                                    }
                                }
                                // A missing arg3 defaults to true.
                                bool flag2 = true;
                                if (!ScriptingHelper.IsArgNull(arg3)) {
                                    flag2 = ScriptingHelper.EnsureArg<bool>(arg3);
                                }
                                info2.Bool = flag2;
                                this.InvokeCommandInternal(hwndExplorerManger, info2);
                                return this.remoteObject.ReturnBoolean;
                            }
                            return false;
                        }
                        case ScriptingCommand.CreateGroup: {
                            // With a null arg1 nothing is filled in, and arg2 is ignored. A
                            // QCollection gives Strs, and a plain string becomes a one-item array.
                            // Any other type leaves Strs null while Str is still taken from arg2.
                            if (!ScriptingHelper.IsArgNull(arg1)) {
                                info2.Strs = extractQCollectionToStrings(arg1);
                                if ((info2.Strs == null) && (arg1 is string)) {
                                    info2.Strs = new[] { (string)arg1 };
                                }
                                info2.Str = ScriptingHelper.EnsureArg<string>(arg2);
                            }
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return this.remoteObject.ReturnString;
                        }
                        // Each sends arg1 as Str and returns nothing.
                        case ScriptingCommand.ReplaceByGroup:
                        case ScriptingCommand.LaunchApplication:
                        case ScriptingCommand.DeleteApplicationLauncher:
                        case ScriptingCommand.CreateNewFile: {
                            info2.Str = ScriptingHelper.EnsureArg<string>(arg1);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        case ScriptingCommand.CreateApplicationLauncher: {
                            // arg1 must be a QCollection with at least two strings. A single
                            // string, or a collection such as ["a"], throws.
                            string[] strArray = extractQCollectionToStrings(arg1);
                            if ((strArray != null) && (2 <= strArray.Length)) {
                                info2.Strs = strArray;
                                info2.Bool = ScriptingHelper.EnsureArg<bool>(arg2);
                                this.InvokeCommandInternal(hwndExplorerManger, info2);
                                return this.remoteObject.ReturnString;
                            }
                            throw new ArgumentException("The parameter is not valid for the command.");
                        }
                        case ScriptingCommand.GetApplicationLauncher: {
                            info2.Str = ScriptingHelper.EnsureArg<string>(arg1);
                            // A null, empty or whitespace name is rejected before sending. The
                            // string array reply is wrapped in a QCollection for the script.
                            if (string.IsNullOrWhiteSpace(info2.Str)) {
                                throw new ArgumentException("The parameter is not valid for the command.");
                            }
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return new Scripting.QCollection((IEnumerable<string>)this.remoteObject.ReturnStringArray);
                        }
                        case ScriptingCommand.CreateLibraryFromTab: {
                            // Sends a tab reference, a string from arg2 and a bool from arg3, and
                            // returns the string reply.
                            info2.Int = makeIDFromArg(arg1);
                            info2.Str = ScriptingHelper.EnsureArg<string>(arg2);
                            info2.Bool = ScriptingHelper.EnsureArg<bool>(arg3);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return this.remoteObject.ReturnString;
                        }
                        case ScriptingCommand.CreateLibrary: {
                            // arg1 may be a QCollection of paths or a single path. A blank single
                            // path throws at once.
                            List<byte[]> list2 = extractQCollectionToIDLists(arg1);
                            if (list2 == null) {
                                string strPath = ScriptingHelper.EnsureArg<string>(arg1);
                                if (string.IsNullOrWhiteSpace(strPath)) {
                                    throw new ArgumentException("The first parameter is not valid for the command.");
                                }
                                list2 = new List<byte[]>();
                                IDLWrapper wrapper6 = new IDLWrapper(strPath);
                                try {
                                    if (wrapper6.Available) {
                                        list2.Add(wrapper6.IDL);
                                    }
                                }
                                finally {
                                    if (wrapper6 != null) {
                                        wrapper6.Dispose();
                                    }
                                }
                            }
                            // Paths that do not resolve are dropped. So an unresolvable single
                            // path, an empty collection or a collection with no resolvable paths
                            // all end here and throw.
                            if (list2.Count == 0) {
                                throw new ArgumentException("The first parameter is not valid for the command.");
                            }
                            info2.IDLs = list2;
                            info2.Str = ScriptingHelper.EnsureArg<string>(arg2);
                            info2.Bool = ScriptingHelper.EnsureArg<bool>(arg3);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return this.remoteObject.ReturnString;
                        }
                        case ScriptingCommand.GetClipboard: {
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            return this.remoteObject.ReturnString;
                        }
                        case ScriptingCommand.SetClipboard: {
                            // A null argument is replaced by an empty string, so an empty string
                            // is what gets sent.
                            if (ScriptingHelper.IsArgNull(arg1)) {
                                arg1 = string.Empty;
                            }
                            info2.Str = ScriptingHelper.EnsureArg<string>(arg1);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        // All six send a tab reference reduced to its low 16 bits.
                        case ScriptingCommand.CopyToTab:
                        case ScriptingCommand.MoveToTab:
                        case ScriptingCommand.CreateLinkInTab:
                        case ScriptingCommand.CopyFromFolder:
                        case ScriptingCommand.MoveFromFolder:
                        case ScriptingCommand.LinkFromFolder: {
                            // For example, an ID of 0x10005 is sent as 5, and a null arg1 (-1) is
                            // sent as 0xFFFF, which is 65535.
                            info2.Int = makeIDFromArg(arg1) & 0xffff;
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        case ScriptingCommand.CreateNewFolder: {
                            info2.Str = ScriptingHelper.EnsureArg<string>(arg1);
                            // info2.Int carries arg2 as 1 or 0. The same field then decides
                            // whether the int reply is wrapped as a tab or null is returned.
                            info2.Int = ScriptingHelper.EnsureArg<bool>(arg2) ? 1 : 0;
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            if (info2.Int == 1) {
                                return window.CreateTab(this.remoteObject.ReturnInt32);
                            }
                            break;
                        }
                        case ScriptingCommand.ShowProperties: {
                            // A string arg1 is sent as Str. Anything else, including null, goes
                            // through makeIDFromArg into Int, so null becomes -1.
                            string str5 = arg1 as string;
                            if (str5 != null) {
                                info2.Str = str5;
                            }
                            else {
                                info2.Int = makeIDFromArg(arg1);
                            }
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        case ScriptingCommand.RenameTab: {
                            // Sends a tab reference and the new text from arg2, and returns
                            // nothing.
                            info2.Int = makeIDFromArg(arg1);
                            info2.Str = ScriptingHelper.EnsureArg<string>(arg2);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        case ScriptingCommand.DebugGetType: {
                            // Shows the runtime type name of arg1 in a message box in this
                            // process; nothing is sent.
                            MessageBox.Show(arg1.GetType().ToString());
                            break;
                        }
                        case ScriptingCommand.ComputeFileHash: {
                            // The hash is computed in this process without the remote object. An
                            // empty path returns null, and arg2 is passed to GetForPath as an int.
                            string path = ScriptingHelper.EnsureArg<string>(arg1);
                            if (string.IsNullOrEmpty(path)) {
                                break;
                            }
                            return FileHashComputer.GetForPath(path, ScriptingHelper.EnsureArg<int>(arg2));
                        }
                        case ScriptingCommand.Run: {
                            // arg1 may be a QCollection or a single non-blank string. For a
                            // collection, the first item must be non-empty.
                            string[] strArray2 = extractQCollectionToStrings(arg1);
                            if (strArray2 == null) {
                                string strPath = ScriptingHelper.EnsureArg<string>(arg1);
                                if (string.IsNullOrWhiteSpace(strPath)) {
                                    throw new ArgumentException("The first parameter is not valid for the command.");
                                }
                                strArray2 = new[] { strPath };
                            }
                            else if (strArray2.Length == 0 || string.IsNullOrEmpty(strArray2[0])) {
                                throw new ArgumentException("The first parameter is not valid for the command.");
                            }
                            // The request is always three strings: up to three items are used and
                            // missing ones are null. For example, ["cmd.exe","/c dir"] becomes
                            // {"cmd.exe","/c dir",null}, and a fourth item would be ignored.
                            info2.Strs = new[] { strArray2[0], (strArray2.Length > 1) ? strArray2[1] : null, (strArray2.Length > 2) ? strArray2[2] : null };
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            // The reply must be exactly three strings. They become the three text
                            // arguments of MenuItemArguments, and anything else throws.
                            if (this.remoteObject.ReturnStringArray != null && this.remoteObject.ReturnStringArray.Length == 3) {
                                MenuItemArguments item = new MenuItemArguments(this.remoteObject.ReturnStringArray[0], this.remoteObject.ReturnStringArray[1], this.remoteObject.ReturnStringArray[2], 0, MenuGenre.None);
                                // A null arg2 means SHOWNORMAL; otherwise arg2 is parsed into
                                // SHOWWINDOW.
                                item.WindowStyle = ScriptingHelper.IsArgNull(arg2) ? SHOWWINDOW.SHOWNORMAL : ScriptingHelper.ParseEnum<SHOWWINDOW>(arg2, false);
                                item.WaitOnReturn = ScriptingHelper.EnsureArg<bool>(arg3);
                                item.Scripting = true;
                                // The launch happens in this process through AppLauncher, with the
                                // window handle passed in, and its result is what the script gets.
                                return AppLauncher.Execute(item, hwndExplorerManger);
                            }
                            throw new Exception("Internal error.");
                        }
                        case ScriptingCommand.SetCurrentView: {
                            // The mode replaces the bar command from the table. Details, and any
                            // mode not listed, map to BarCommand.Details.
                            QFolderViewMode mode = ScriptingHelper.ParseEnum<QFolderViewMode>(arg1, true);
                            switch (mode) {
                                case QFolderViewMode.Content: {
                                    info2.Command = BarCommand.Contents;
                                    break;
                                }
                                case QFolderViewMode.ExtraLargeIcon: {
                                    info2.Command = BarCommand.ExtraLargeIcon;
                                    break;
                                }
                                case QFolderViewMode.Icon: {
                                    info2.Command = BarCommand.Icon;
                                    break;
                                }
                                case QFolderViewMode.LargeIcon: {
                                    info2.Command = BarCommand.LargeIcon;
                                    break;
                                }
                                case QFolderViewMode.List: {
                                    info2.Command = BarCommand.List;
                                    break;
                                }
                                case QFolderViewMode.SmallIcon: {
                                    info2.Command = BarCommand.SmallIcon;
                                    break;
                                }
                                case QFolderViewMode.Tile: {
                                    info2.Command = BarCommand.Tiles;
                                    break;
                                }
                                case QFolderViewMode.Details:
                                default: {
                                    info2.Command = BarCommand.Details;
                                    break;
                                }
                            }
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                        case ScriptingCommand.GetExplorer: {
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            // The reply arrives as bytes, and ScriptingHelper.Deserialize turns
                            // them into the returned object.
                            return ScriptingHelper.Deserialize(this.remoteObject.ReturnByteArray);
                        }
                        case ScriptingCommand.Export:
                        case ScriptingCommand.Import: {
                            info2.Str = ScriptingHelper.EnsureArg<string>(arg1);
                            // A relative path is made absolute against this process's current
                            // directory before it is sent. For example, settings.xml with C:\work
                            // becomes C:\work\settings.xml. Null, empty and rooted paths are sent
                            // unchanged.
                            if (!string.IsNullOrEmpty(info2.Str) && !System.IO.Path.IsPathRooted(info2.Str)) {
                                info2.Str = Environment.CurrentDirectory + @"\" + info2.Str;
                            }
                            // arg2 is parsed into ConfigExportOptions and sent as its int value.
                            info2.Int = (int)ScriptingHelper.ParseEnum<ConfigExportOptions>(arg2, true);
                            this.InvokeCommandInternal(hwndExplorerManger, info2);
                            break;
                        }
                    }
                }
            }
            // Raw bar commands, unknown or out-of-range indexes and every case that ends with
            // break arrive here and return null.
            return null;
        }

        public bool InvokeCommand(QCommandInfo info) {
            return false;
        }

        /// <summary>
        /// Throws only when the call returns false and ExceptionString is non-null. A false result
        /// with no exception text is silent, and the caller then reads whatever the Return*
        /// properties hold.
        /// </summary>
        private void InvokeCommandInternal(IntPtr hwndExplorerManger, CommandInfoBase info) {
            if (!this.remoteObject.InvokeCommand(hwndExplorerManger, info) && (this.remoteObject.ExceptionString != null)) {
                throw new Exception(this.remoteObject.ExceptionString);
            }
        }

        /// <summary>
        /// Returns null when arg is not a QCollection, and callers use that null to tell a
        /// collection from a single value. The items of InnerList are cast to strings.
        /// </summary>
        private static string[] extractQCollectionToStrings(object arg) {
            Scripting.QCollection strs;
            if (ScriptingHelper.TryCastArgument<Scripting.QCollection>(arg, out strs)) {
                return new List<string>((IEnumerable<string>)strs.InnerList).ToArray();
            }
            return null;
        }

        /// <summary>
        /// Each path string is turned into an IDL, and paths that do not resolve are skipped. The
        /// result can therefore be an empty list, which differs from the null returned for a
        /// non-collection.
        /// </summary>
        private static List<byte[]> extractQCollectionToIDLists(object arg) {
            Scripting.QCollection strs;
            if (ScriptingHelper.TryCastArgument<Scripting.QCollection>(arg, out strs)) {
                List<byte[]> list = new List<byte[]>();
                foreach (string str in strs.InnerList) {
                    IDLWrapper wrapper = new IDLWrapper(str);
                    try {
                        if (wrapper.Available) {
                            list.Add(wrapper.IDL);
                        }
                    }
                    finally {
                        if (wrapper != null) {
                            // Each wrapper is disposed after its IDL has been added to the list.
                            wrapper.Dispose();
                        }
                    }
                }
                return list;
            }
            return null;
        }

        /// <summary>
        /// A Tab gives its ID, a null argument gives -1, and anything else must convert to an int.
        /// The Tab test comes first, so a Tab object never reaches the int conversion.
        /// </summary>
        private static int makeIDFromArg(object arg) {
            int num;
            Scripting.Tab tab = arg as Scripting.Tab;
            if (tab != null) {
                num = tab.ID;
            }
            else if (ScriptingHelper.IsArgNull(arg)) {
                num = -1;
            }
            else {
                num = ScriptingHelper.EnsureArg<int>(arg);
            }
            return num;
        }
    }
}
