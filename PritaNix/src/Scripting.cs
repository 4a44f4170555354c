/*
 * Exposes a COM-visible scripting object through which scripts find, open and drive Explorer
 * windows, their tabs and the desktop, and get dialogs, collections and shell utilities. Window
 * and tab objects hold only a window handle or tab ID, so each property or method call becomes a
 * ScriptingCommand sent through a lazily created translator built on ScriptingRemoteClient. Window
 * handles come from a registry value for the active window or from enumerating top-level Explorer
 * frames. Window and Tab instances are cached per handle and per ID, so repeated lookups return
 * the same object. QCollection is the array-like type returned throughout; its subclasses fill
 * themselves on first access from windows, tabs or directory entries.
 */
using System;
using System.Windows.Forms;
using PritaNix.Interop;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Schedulers;
using System.Drawing;

namespace PritaNix {
    /// <summary>
    /// Entry point scripts create. Windows and tabs are reached only through ActiveWindow, Windows,
    /// Open and similar members; InvokeCommand runs global commands that need no window.
    /// </summary>
    [ ComVisible(true), Guid("BE01D817-0157-4951-82AD-2067C44C5312") ]
    public sealed class Scripting {
        #region Fields

        /// <summary>
        /// Reads the handle stored under the "ExplorerManager" registry value in the user root and
        /// wraps it in the cached Window. Returns null when the key can't be opened, the value is
        /// zero, or the handle no longer names a live window.
        /// </summary>
        public Window ActiveWindow {
            get {
                IntPtr hwnd;
                using(RegistryKey rkUser = RegistryUtil.OpenUserRoot(false)) {
                    if(rkUser != null) {
                        hwnd = RegistryUtil.ReadPtr("ExplorerManager", rkUser);
                        if(hwnd != IntPtr.Zero && PInvoke.IsWindow(hwnd)) {
                            return Window.Instance(hwnd);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the Desktop object when the desktop has focus. Otherwise returns the active
        /// window only if its Explorer frame is the foreground window, and null in every other
        /// case, including when a non-Explorer window is in front.
        /// </summary>
        public object FocusedWindow {
            get {
                if(WindowUtil.DesktopHasFocus) {
                    return DesktopWindow;
                }
                var window = ActiveWindow;
                if(window != null && (IntPtr)window.InvokeCommand(ScriptingCommand.GetExplorer) == PInvoke.GetForegroundWindow()) {
                    return window;
                }
                return null;
            }
        }

        public Desktop DesktopWindow {
            get {
                return Desktop.Instance;
            }
        }

        /// <summary>
        /// Each read builds a new WindowCollection, which enumerates the open Explorer windows the
        /// first time it is accessed, so it works as a snapshot rather than a live view.
        /// </summary>
        public QCollection Windows {
            get {
                return new WindowCollection();
            }
        }

        /// <summary>
        /// Wraps the process command line; as with Environment.GetCommandLineArgs, the first item
        /// is the program itself.
        /// </summary>
        public QCollection Arguments {
            get {
                return new QCollection(Environment.GetCommandLineArgs());
            }
        }

        public string CurrentDirectory {
            get {
                return Environment.CurrentDirectory;
            }
        }

        /// <summary>
        /// Both translators are static, so every Scripting instance in the process shares one of
        /// each; they are built on first use by CommandTranslator and DesktopCommandTranslator
        /// below.
        /// </summary>
        private static WindowCommandTranslator translator;
        private static DesktopCommandTranslator translatorForDesktop;
        /// <summary>
        /// The window that was active when this object was constructed; SetReturn prefers it over
        /// whatever window is active later.
        /// </summary>
        private Window initialWindow;
        private static string portName;

        /// <summary>
        /// Built once and cached: a fixed prefix followed by a hash of the current user name from
        /// GetMD5Hash, so each user account gets a distinct name.
        /// </summary>
        internal static string RemotingPortName {
            get {
                if(portName == null) {
                    portName = "QTTaBarScripting_" + Environment.UserName.GetMD5Hash();
                }
                return portName;
            }
        }

        internal const string ScriptingProviderUri = "ScriptingProvider";
        internal const string ClientName = "EvbeTecScriptingClient";
        internal const string RedirectClientName = "EvbeTecScriptingRedirectClient";

        #endregion

        /// <summary>
        /// Visual styles are enabled before any dialog can be shown. The first ActiveWindow lookup
        /// is wrapped so that a registry or window failure leaves initialWindow null instead of
        /// failing construction.
        /// </summary>
        public Scripting() {
            Application.EnableVisualStyles();
            try {
                initialWindow = ActiveWindow;
            }
            catch {
            }
        }

        /// <summary>
        /// Takes item 0 of a fresh window enumeration, which follows EnumWindows order; returns
        /// null when no Explorer window is open.
        /// </summary>
        private Window findFirstWindow() {
            var coll = Windows;
            if(coll.Count > 0) {
                return (Window)coll.Item(0);
            }
            return null;
        }

        #region Dialogs

        /// <summary>
        /// Null-like arguments show the text "null"; other values go through
        /// ScriptingHelper.ObjectToString.
        /// </summary>
        public void Alert(object s, object window = null) {
            var text = ScriptingHelper.IsArgNull(s) ? "null" : ScriptingHelper.ObjectToString(s);
            
            Window wnd = window as Window;
            if (wnd == null) {
                // Without a window the box uses DefaultDesktopOnly, so it has no owner and shows
                // on the default desktop.
                System.Windows.Forms.MessageBox.Show(text, "EvbeTec", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            else {
                // With a Window argument the box is owned by that window's Explorer frame, found
                // through the GetExplorer command.
                System.Windows.Forms.MessageBox.Show(new Win32Window(wnd.ExplorerHandle), text, "EvbeTec");
            }
        }

        /// <summary>
        /// Returns the DialogResult as an int. buttons and icon are parsed by
        /// ScriptingHelper.ParseEnum; unlike Alert, the text is converted with plain ToString.
        /// </summary>
        public int MessageBox(object text, object buttons = null, object icon = null, object window = null) {
            var str = ScriptingHelper.IsArgNull(text) ? "null" : text.ToString();

            Window wnd = window as Window;
            if (wnd == null) {
                return (int)System.Windows.Forms.MessageBox.Show(str, "EvbeTec", ScriptingHelper.ParseEnum<MessageBoxButtons>(buttons), ScriptingHelper.ParseEnum<MessageBoxIcon>(icon));
            }
            return (int)System.Windows.Forms.MessageBox.Show(new Win32Window(wnd.ExplorerHandle), str, "EvbeTec", ScriptingHelper.ParseEnum<MessageBoxButtons>(buttons), ScriptingHelper.ParseEnum<MessageBoxIcon>(icon));
        }

        /// <summary>
        /// The owner is the window's Explorer frame only when a Window is passed; otherwise the
        /// input box has no owner.
        /// </summary>
        public object InputBox(object text, object defaultText = null, object fPassword = null, object window = null) {
            IWin32Window owner = null;
            Window wnd = window as Window;
            if(wnd != null) {
                owner = new Win32Window(wnd.ExplorerHandle);
            }
            // Each argument is converted with EnsureArg, so text and default text must be
            // convertible to string and fPassword to bool.
            return PritaNix.InputBox.Show(owner, ScriptingHelper.EnsureArg<string>(text), ScriptingHelper.EnsureArg<string>(defaultText), ScriptingHelper.EnsureArg<bool>(fPassword));
        }

        /// <summary>
        /// Shows a timed message either locally or inside an Explorer window. The icon is parsed
        /// before the branch, so a bad icon value fails in both cases.
        /// </summary>
        public void MessageForm(object text, object duration = null, object icon = null, object window = null) {
            var str = ScriptingHelper.IsArgNull(text) ? "null" : text.ToString();
            // Used when duration is null-like; any other value must convert to int.
            const int DEFAULT_VALUE = 10000;
            var span = ScriptingHelper.IsArgNull(duration) ? DEFAULT_VALUE : ScriptingHelper.EnsureArg<int>(duration);
            var fmIcon = ScriptingHelper.ParseEnum<MessageBoxIcon>(icon);
            Window wnd = window as Window;
            if (wnd == null) {
                // Configuration is initialized before the local form is shown, because the form is
                // created in this process rather than in an Explorer window.
                Config.Initialize(false);
                PritaNix.MessageForm.ShowWithoutStringResource(IntPtr.Zero, str, "EvbeTec", fmIcon, span, true, true);
            }
            else {
                // With a window, the text, duration and icon are forwarded as ShowMessageForm, and
                // that window shows the form.
                wnd.InvokeCommand(ScriptingCommand.ShowMessageForm, str, span, fmIcon);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Blocks the calling thread; msec must convert to int.
        /// </summary>
        public void Sleep(object msec) {
            Thread.Sleep(ScriptingHelper.EnsureArg<int>(msec));
        }

        public QCollection NewCollection() {
            // The cast picks the IEnumerable<string> constructor. A bare null would match both
            // enumerable overloads and not compile; either overload yields an empty list.
            return new QCollection((IEnumerable<string>)null);
        }

        /// <summary>
        /// The params array binds to the IEnumerable&lt;object&gt; constructor, so
        /// NewCollectionFromItems(1, "a") gives a two-item collection.
        /// </summary>
        public QCollection NewCollectionFromItems(params object[] obj) {
            return new QCollection(obj);
        }

        /// <summary>
        /// Open lets ExplorerOpener.Delegate place the folders in an existing window first;
        /// OpenWindow skips that step and always opens a new window.
        /// </summary>
        public Window Open(object arg, object view = null) {
            return OpenCore(arg, false, view);
        }

        public Window OpenWindow(object arg, object view = null) {
            return OpenCore(arg, true, view);
        }

        /// <summary>
        /// Turns the argument into a list of paths, keeps the ones that resolve to available
        /// folders, and opens them on a single-threaded apartment worker. Returns the resulting
        /// Window, or null when nothing was opened.
        /// </summary>
        private Window OpenCore(object arg, bool fNewWindow, object view) {
            List<string> paths = null;//null means arg is not string or QCollection
            QCollection coll;
            // A QCollection argument gives one path per item, via each item's ToString.
            if(ScriptingHelper.TryCastArgument(arg, out coll)) {
                paths = new List<string>(coll.ToStringList());
            }
            else {
                // Next, a string holding several quoted paths is split into separate entries.
                var args = ScriptingHelper.SplitQuotedStrings(arg);
                if(args != null) {
                    paths = args.ToList();
                }
                else {
                    // Last, a plain string becomes a one-item list; a null or empty string leaves
                    // paths null.
                    var path = ScriptingHelper.EnsureArg<string>(arg);
                    if(!String.IsNullOrEmpty(path)) {
                        paths = new List<string> { path };
                    }
                }
            }

            // paths stays null only when none of the three forms applied, so such input throws
            // instead of quietly returning null.
            if(paths == null) {
                throw new ArgumentException("The parameter is not valid for the command.");
            }

            // An empty collection gives a count of zero and returns null without opening anything.
            if(paths.Count > 0) {
                var idls = new List<ItemIDList>();
                foreach(var path in paths) {
                    // Each path is resolved with modal UI allowed and a long resolver timeout; the
                    // ShellItem is disposed after each check.
                    using(var si = new ShellItem(path, IntPtr.Zero, ResolveOption.ModalUI, Resolver.InitializeResolverLongTimeout())) {
                        // Files and paths that don't resolve are dropped silently, so
                        // {"C:\\a.txt", "C:\\Windows"} opens only the folder.
                        if(si.Available && si.IsFolder) {
                            idls.Add(si);
                        }
                    }
                }
                if(idls.Count > 0) {
                    // A null-like view becomes ScriptingView.None, which is then cast straight to
                    // TargetView.
                    var targetView = (TargetView)(ScriptingHelper.IsArgNull(view) ? ScriptingView.None : ScriptingHelper.ParseEnum<ScriptingView>(view));
                    // The opening code runs on StaTaskScheduler.One, and the caller blocks on
                    // task.Result until it finishes.
                    var task = Task.Factory.StartNew<IntPtr>(() => { // run as STA
                        var hwnd = IntPtr.Zero;
                        Config.Initialize(false);
                        // When MoveCaptorWindow is set, the mouse position is captured before
                        // opening so that a newly opened window can be moved there.
                        bool fMove = Config.Bool(Scts.MoveCaptorWindow);
                        Point pt = fMove ? Control.MousePosition : Point.Empty;
                        // Delegate runs only when a new window isn't required. If it succeeds, its
                        // handle is returned and the window isn't moved.
                        if(fNewWindow || !ExplorerOpener.Delegate(idls, pt, out hwnd, targetView, BarCommandOptions.None)) {
                            // Reached when a new window is required or Delegate declined; only a
                            // window opened here is moved to the captured point.
                            if(ExplorerOpener.PerformAndGet(idls, out hwnd, targetView)) {
                                if(fMove) {
                                    WindowUtil.MoveWindow(hwnd, pt);
                                }
                            }
                        }
                        return hwnd;
                    }, CancellationToken.None, TaskCreationOptions.None, StaTaskScheduler.One);
                    // A zero handle means neither step produced a window, and the method falls
                    // through to null.
                    if(task.Result != IntPtr.Zero) {
                        return Window.Instance(task.Result);
                    }
                }
            }
            return null;
        }

        public Window OpenGroup(object groupName, object view = null) {
            return OpenGroupCore(groupName, false, view);
        }

        public Window OpenGroupWindow(object groupName, object view = null) {
            return OpenGroupCore(groupName, true, view);
        }

        /// <summary>
        /// Works like OpenCore, but on group names: it accepts a QCollection or a single string,
        /// doesn't split quoted strings, and returns null rather than throwing when no names are
        /// given.
        /// </summary>
        private Window OpenGroupCore(object arg, bool fNewWindow, object view) {
            List<string> groups = null;
            QCollection coll;
            // Each collection item becomes a group name through ToString.
            if(ScriptingHelper.TryCastArgument(arg, out coll)) {
                groups = new List<string>(coll.ToStringList());
            }
            else {
                var group = ScriptingHelper.EnsureArg<string>(arg);
                if(!String.IsNullOrEmpty(group)) {
                    groups = new List<string> { group };
                }
            }
            // A null or empty single name skips opening entirely.
            if(groups != null && groups.Count > 0) {
                var targetView = (TargetView)(ScriptingHelper.IsArgNull(view) ? ScriptingView.None : ScriptingHelper.ParseEnum<ScriptingView>(view));
                // As in OpenCore, this runs on the shared STA scheduler and the caller blocks on
                // Result.
                var task = Task.Factory.StartNew(() => { // run as STA
                    Config.Initialize(false);
                    IntPtr hwnd;
                    bool fMove = Config.Bool(Scts.MoveCaptorWindow);
                    Point pt = fMove ? Control.MousePosition : Point.Empty;
                    // Delegate is tried first unless a new window is required; its handle is
                    // returned without moving the window.
                    if(fNewWindow || !ExplorerOpener.Delegate(groups, pt, out hwnd, targetView, BarCommandOptions.None)) {
                        if(ExplorerOpener.PerformAndGet(groups, out hwnd, targetView)) {
                            if(fMove) {
                                WindowUtil.MoveWindow(hwnd, pt);
                            }
                        }
                    }
                    return hwnd;
                }, CancellationToken.None, TaskCreationOptions.None, StaTaskScheduler.One);
                if(task.Result != IntPtr.Zero) {
                    return Window.Instance(task.Result);
                }
            }
            return null;
        }

        /// <summary>
        /// Enumerates the open Explorer windows once and sends CloseWindow to each.
        /// </summary>
        public void CloseAllWindows() {
            Windows.InnerCollection.ForEach((w) => {
                ((Window)w).Close();
            });
        }

        /// <summary>
        /// Runs a global command by name or value. The eight optional arguments are collected into
        /// args for the commands that scan them by position; most cases read arg1 to arg3 directly.
        /// Commands with no matching case, and those that break out of the switch, return null.
        /// </summary>
        public object InvokeCommand(object oCommand, object arg1 = null, object arg2 = null, object arg3 = null, object arg4 = null, object arg5 = null, object arg6 = null, object arg7 = null, object arg8 = null) {
            var args = new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8 };
            // The command is parsed with the second ParseEnum argument set to false, and commands
            // rejected by IsValidCommad return null before the switch.
            var command = ScriptingHelper.ParseEnum<ScriptingCommand>(oCommand, false);
            if(!ScriptingHelper.IsValidCommad(command)) {
                return null;
            }

            switch(command) {
                case ScriptingCommand.NewTab:
                    // For NewTab the view comes from the third argument, for NewWindow from the
                    // second; NewTab opens through Open, which may reuse an existing window, and
                    // NewWindow through OpenWindow, which always opens a new one.
                    return Open(arg1, ScriptingHelper.ParseEnum<ScriptingView>(arg3));
                case ScriptingCommand.NewWindow:
                    return OpenWindow(arg1, ScriptingHelper.ParseEnum<ScriptingView>(arg2));
                case ScriptingCommand.OpenInPlace: {
                    // OpenInPlace is forwarded with the original command object to the first
                    // enumerated window and always returns null; nothing happens when no window is
                    // open.
                    var window = findFirstWindow();
                    if(window != null) {
                        window.InvokeCommand(oCommand, arg1, arg2);
                    }
                    return null;
                }

                case ScriptingCommand.BrowseFolder:
                case ScriptingCommand.BrowseFolderAndOpenNew: {
                    // arg1 gives the folder the dialog starts in; the dialog has no owner window.
                    using(var initialFolder = new ShellItem(ScriptingHelper.EnsureArg<string>(arg1))) {
                        using(var fbd = new FolderBrowserDialogEx()) {
                            fbd.InitialFolder = initialFolder.PIDL;
                            // Cancelling the dialog returns null.
                            if(DialogResult.OK == fbd.ShowDialog(IntPtr.Zero)) {
                                using(var si = new ShellItem(fbd.PIDL, true)) {
                                    // Only selections with a file system path are opened, with the
                                    // view taken from arg2; BrowseFolder may reuse a window and
                                    // BrowseFolderAndOpenNew always opens a new one.
                                    if(si.HasPath) {
                                        var targetView = ScriptingHelper.ParseEnum<ScriptingView>(arg2);
                                        if(command == ScriptingCommand.BrowseFolder) {
                                            return Open(si.Path, targetView);
                                        }
                                        return OpenWindow(si.Path, targetView);
                                    }
                                }
                            }
                        }
                    }
                    return null;
                }

                case ScriptingCommand.SearchFolder:
                    // Opens a fixed shell namespace location through Open and returns null rather
                    // than the window.
                    Open("::{9343812E-1C37-4A49-A12E-4B2D810D956B}", null);
                    break;

                case ScriptingCommand.Group:
                    // arg1 names the group or groups, arg2 as bool forces a new window, and arg3
                    // is the view (None when null-like).
                    return OpenGroupCore(arg1, ScriptingHelper.EnsureArg<bool>(arg2), ScriptingHelper.IsArgNull(arg3) ? ScriptingView.None : ScriptingHelper.ParseEnum<ScriptingView>(arg3));

                // Forwarded like OpenInPlace to the first enumerated window with arg1 and arg2,
                // returning null.
                case ScriptingCommand.ReplaceByGroup: {
                    var window = findFirstWindow();
                    if(window != null) {
                        window.InvokeCommand(oCommand, arg1, arg2);
                    }
                }
                break;
                case ScriptingCommand.RestoreTabs:
                    // Starts the executable at QEnvironment.RestoreWindowExePath and doesn't wait
                    // for it.
                    Process.Start(QEnvironment.RestoreWindowExePath);
                    break;
                case ScriptingCommand.CloseWindow: {
                    // Closes only when arg1 is a Window object; other values do nothing.
                    var window = arg1 as Window;
                    if(window != null) {
                        window.InvokeCommand(command);
                    }
                }
                break;
                case ScriptingCommand.GetApplicationLauncher: {
                    // Returns the launcher for a non-empty name in arg1; an empty name returns
                    // null.
                    var cmd = ScriptingHelper.EnsureArg<string>(arg1);
                    if(!String.IsNullOrEmpty(cmd)) {
                        return LauncherManager.Get(cmd);
                    }
                }
                break;


                case ScriptingCommand.LaunchApplication: {
                    // The name in arg1 is handed to the neutral command invoker with no window
                    // handle.
                    CommandInvoker.InvokeNeutral(new CommandInfoBase(BarCommand.LaunchApplication, IntPtr.Zero, ScriptingCommand.LaunchApplication) {
                        Str = ScriptingHelper.EnsureArg<string>(arg1),
                    }, IntPtr.Zero);
                }
                break;
                case ScriptingCommand.GetClipboard:
                    // Reads and writes plain text on the clipboard only.
                    return Clipboard.GetText();

                case ScriptingCommand.SetClipboard:
                    Clipboard.SetText(ScriptingHelper.EnsureArg<string>(arg1));
                    break;

                case ScriptingCommand.CreateNewFolder: {
                    var path = ScriptingHelper.EnsureArg<string>(arg1);
                    // An empty path is replaced with a generated new-folder name from
                    // ShellMethods.MakeNewItemName.
                    if(String.IsNullOrEmpty(path)) {
                        path = ShellMethods.MakeNewItemName(FileItemType.Folder);
                    }
                    // A relative path is resolved against the process current directory, and
                    // existing folders are accepted without error.
                    var di = Directory.CreateDirectory(path);
                    // When arg2 is true the new folder is also opened, with the view from arg3;
                    // the full path is returned either way.
                    if(ScriptingHelper.EnsureArg<bool>(arg2)) {
                        Open(di.FullName, ScriptingHelper.ParseEnum<ScriptingView>(arg3));
                    }
                    return di.FullName;
                }
                case ScriptingCommand.CreateNewFile: {
                    var path = ScriptingHelper.EnsureArg<string>(arg1);
                    // An empty path is replaced with a generated new text-file name.
                    if(String.IsNullOrEmpty(path)) {
                        path = ShellMethods.MakeNewItemName(FileItemType.TextFile);
                    }
                    // A rooted path is passed with no base directory; a relative one uses
                    // CurrentDirectory as its base, so "x.txt" is created in the process working
                    // directory. arg3 is forwarded as a bool flag.
                    if(Path.IsPathRooted(path)) {
                        return FileOperationHelper.CreateNewFileFromPath(null, path, ScriptingHelper.EnsureArg<bool>(arg3), true);
                    }
                    return FileOperationHelper.CreateNewFileFromPath(CurrentDirectory, path, ScriptingHelper.EnsureArg<bool>(arg3), true);
                }
                // Shows the shell properties dialog for the item at arg1, with no owner window;
                // empty or unresolvable paths do nothing.
                case ScriptingCommand.ShowProperties: {
                    var path = ScriptingHelper.EnsureArg<string>(arg1);
                    if(!String.IsNullOrEmpty(path)) {
                        using(var si = new ShellItem(path)) {
                            if(si.Available) {
                                ShellMethods.ShowProperties(si.IDL, IntPtr.Zero);
                            }
                        }
                    }
                    break;
                }

                case ScriptingCommand.Run: {
                    // arg1 may be a collection whose items are the file followed by up to two more
                    // strings; a plain string is treated as the file alone.
                    var arg = ScriptingHelper.ExtractQCollectionToStrings(arg1);
                    if(arg == null) {
                        var file = ScriptingHelper.EnsureArg<string>(arg1);
                        // A null or whitespace-only file name throws; an empty collection or an
                        // empty first item throws below.
                        if(file is null || String.IsNullOrWhiteSpace(file)) {
                            throw new ArgumentException("The first parameter is not valid for the command.");
                        }
                        arg = new string[] { file };
                    }
                    else if(arg.Length == 0 || String.IsNullOrEmpty(arg[0])) {
                        throw new ArgumentException("The first parameter is not valid for the command.");
                    }
                    
                    // Missing second and third elements become empty strings, so {"notepad.exe"}
                    // runs with two empty strings in those positions.
                    return AppLauncher.Execute(new MenuItemArguments(
                            arg[0],
                            (arg.Length > 1) ? (ScriptingHelper.EnsureArg<string>(arg[1]) ?? String.Empty) : String.Empty,
                            (arg.Length > 2) ? (ScriptingHelper.EnsureArg<string>(arg[2]) ?? String.Empty) : String.Empty,
                            0, MenuGenre.None) {
                                // The window style defaults to SHOWNORMAL when arg2 is null-like;
                                // arg3 as bool sets WaitOnReturn.
                                WindowStyle = ScriptingHelper.IsArgNull(arg2) ? SHOWWINDOW.SHOWNORMAL : ScriptingHelper.ParseEnum<SHOWWINDOW>(arg2, false),
                                WaitOnReturn = ScriptingHelper.EnsureArg<bool>(arg3),
                                Scripting = true
                            },
                        IntPtr.Zero,
                        TokenReplacer.Null
                    );
                }

                case ScriptingCommand.Rename:
                    // The rename runs on the STA scheduler and blocks on Result; arg1 and arg2 are
                    // the two strings, arg3 a parsed ScriptingFileOperations value, and the string
                    // left in ReturnString is returned.
                    return Task.Factory.StartNew<string>(() => { // run as STA
                        var cmd = new CommandInfoBase(BarCommand.RenameItem) {
                            Strs = new string[] { ScriptingHelper.EnsureArg<string>(arg1), ScriptingHelper.EnsureArg<string>(arg2) },
                            Int = (int)ScriptingHelper.ParseEnum<ScriptingFileOperations>(arg3)
                        };
                        CommandInvoker.InvokeNeutral(cmd, IntPtr.Zero);
                        return cmd.ReturnString;
                    }, CancellationToken.None, TaskCreationOptions.None, StaTaskScheduler.One).Result;

                case ScriptingCommand.Evaluate:
                    // Returns the first argument that isn't null-like, scanning arg1 to arg8 in
                    // order, so (null, null, "x") returns "x".
                    foreach(var arg in args) {
                        if(!ScriptingHelper.IsArgNull(arg)) {
                            return arg;
                        }
                    }
                    return null;

                case ScriptingCommand.EvaluateAll:
                    break;

                case ScriptingCommand.Condition:
                    // arg1 must convert to bool; picks arg2 when true and arg3 otherwise, like a
                    // ternary.
                    return ScriptingHelper.EnsureArg<bool>(arg1) ? arg2 : arg3;

                case ScriptingCommand.Negative:
                    return !ScriptingHelper.EnsureArg<bool>(arg1);

                case ScriptingCommand.Equals: {
                    // Two nulls are equal and a single null is unequal.
                    if(arg1 == null) {
                        return arg2 == null;
                    }
                    if(arg2 == null) {
                        return false;
                    }
                    string s1, s2;
                    // Strings compare with the current culture, case-sensitive.
                    if(ScriptingHelper.TryCastArgument(arg1, out s1) && ScriptingHelper.TryCastArgument(arg2, out s2)) {
                        return String.Equals(s1, s2, StringComparison.CurrentCulture);
                    }
                    int n1, n2;
                    // Values that both convert to int compare numerically.
                    if(ScriptingHelper.TryCastArgument(arg1, out n1) && ScriptingHelper.TryCastArgument(arg2, out n2)) {
                        return n1 == n2;
                    }
                    // Anything else compares by reference, since both operands are typed as
                    // object.
                    return arg1 == arg2;
                }
                
                case ScriptingCommand.LargerThan:
                case ScriptingCommand.LargerOrEqual: {
                    // A null operand returns false rather than throwing.
                    if(arg1 == null || arg2 == null) {
                        return false;
                    }
                    int n1, n2;
                    if(ScriptingHelper.TryCastArgument(arg1, out n1) && ScriptingHelper.TryCastArgument(arg2, out n2)) {
                        return (command == ScriptingCommand.LargerThan) ? (n1 > n2) : (n1 >= n2);
                    }
                    // Operands present but not convertible to int throw instead of returning
                    // false.
                    throw new ArgumentException("The parameter is not valid for the command.");
                }

                // These dialog commands pass no window, so each box has no owner.
                case ScriptingCommand.Alert:
                    Alert(arg1);
                    break;

                case ScriptingCommand.MessageBox:
                    return MessageBox(arg1, arg2, arg3);

                case ScriptingCommand.InputBox:
                    return InputBox(arg1, arg2, arg3);

                case ScriptingCommand.PlaySound:
                    // Bool is set to true and arg1 is passed through as the sound object, with no
                    // window handle.
                    CommandInvoker.InvokeNeutral(new CommandInfoBase(BarCommand.PlaySound, IntPtr.Zero, command) {
                        Object = arg1, Bool = true,
                    }, IntPtr.Zero);
                    break;
                case ScriptingCommand.RefreshIconCache:
                    ShellCleaner.ClearIconCache();
                    break;

                case ScriptingCommand.RefreshFolderSettings:
                    ShellCleaner.ClearFolderStates();
                    break;

                case ScriptingCommand.SetHiddenFileVisible:
                    // true selects ShowAll, false None, with ShowHidden as the second argument.
                    ShellSettings.SetFolderOptions(ScriptingHelper.EnsureArg<bool>(arg1) ? FolderOptionValues.ShowAll : FolderOptionValues.None, FolderOptionValues.ShowHidden);
                    break;

                case ScriptingCommand.IsHiddenFileVisible:
                    return ShellSettings.GetFolderOptions(FolderOptionValues.ShowHidden);

                case ScriptingCommand.SetSuperHiddenFileVisible:
                    // Showing super-hidden files sets ShowHidden as well; false selects None with
                    // ShowSuperHidden as the second argument.
                    ShellSettings.SetFolderOptions(ScriptingHelper.EnsureArg<bool>(arg1) ? FolderOptionValues.ShowHidden | FolderOptionValues.ShowSuperHidden : FolderOptionValues.None, FolderOptionValues.ShowSuperHidden);
                    break;

                case ScriptingCommand.IsSuperHiddenFileVisible:
                    return ShellSettings.GetFolderOptions(FolderOptionValues.ShowSuperHidden);
                
                case ScriptingCommand.SaveDesktopIconPos:
                    // The string resource is initialized before each save or load of desktop icon
                    // positions; arg1 is passed as the string argument.
                    ShellExtHelper.InitializeStringResource();
                    ShellUtils.SaveDesktopIconPositions(null, ScriptingHelper.EnsureArg<string>(arg1));
                    break;

                case ScriptingCommand.LoadDesktopIconPos:
                    ShellExtHelper.InitializeStringResource();
                    ShellUtils.LoadDesktopIconPositions(null, ScriptingHelper.EnsureArg<string>(arg1));
                    break;

                case ScriptingCommand.DeleteMRU:
                    // arg1 is parsed as a ShellMRU value, and the matching list is cleared.
                    ShellCleaner.DeleteMRU(ScriptingHelper.ParseEnum<ShellMRU>(arg1));
                    break;

                case ScriptingCommand.EvaluateByModifierKeys:
                    // The held modifier keys select one of the eight arguments through
                    // ArgIndexFromModifierKeys, letting a script pick a value by which keys are
                    // down.
                    return args[ScriptingHelper.ArgIndexFromModifierKeys(Control.ModifierKeys)];

                case ScriptingCommand.GetModifierKeys:
                    // Returns the same index without choosing an argument.
                    return ScriptingHelper.ArgIndexFromModifierKeys(Control.ModifierKeys);

                case ScriptingCommand.CreateGroup:
                case ScriptingCommand.CreateApplicationLauncher:
                case ScriptingCommand.ComputeFileHash:
                case ScriptingCommand.CopyFile:
                case ScriptingCommand.MoveFile:
                case ScriptingCommand.DeleteFile:
                case ScriptingCommand.PasteToFolder:
                case ScriptingCommand.WriteText:
                case ScriptingCommand.EmptyRecycleBin:
                case ScriptingCommand.OpenFileDialog:
                case ScriptingCommand.SaveFileDialog:
                case ScriptingCommand.FolderBrowserDialog:
                case ScriptingCommand.RenameMultiple:
                case ScriptingCommand.GetVersion:
                case ScriptingCommand.GetPluginLibVersion:
                case ScriptingCommand.GetSystemDpi:
                    // Each of these commands is mapped to a bar command by indexing
                    // ScriptingCommandTable.Items with the command's integer value, then handed
                    // with all eight arguments to the invoker proxy.
                    return ScriptingCommandInvokerProxy.Invoke(new CommandInfoBase(ScriptingCommandTable.Items[(int)command], IntPtr.Zero, command) { Scripting = true }, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8);

                case ScriptingCommand.Undo:
                case ScriptingCommand.Redo: {
                    // Undo and Redo act only on the desktop shell view; nothing happens when it
                    // isn't found.
                    var hwndDesktopShellView = WindowUtil.GetDesktopShellView();
                    if(hwndDesktopShellView != IntPtr.Zero) {
                        // The command's own numeric value is sent as the WM_COMMAND identifier.
                        PInvoke.SendMessage(hwndDesktopShellView, WM.COMMAND, (int)command, 0);
                    }
                }
                break;

                case ScriptingCommand.AnalyzeFolder:
                    // Both start an external tool with the path in arg1 and return null.
                    AppLauncher.ExecuteDirectoryAnalyzer(ScriptingHelper.EnsureArg<string>(arg1));
                    break;

                case ScriptingCommand.EditAttributes:
                    AppLauncher.ExecuteAttributeEditor(ScriptingHelper.EnsureArg<string>(arg1));
                    break;
            }
            return null;
        }

        // Reference: http://msdn.microsoft.com/ja-jp/library/system.windows.forms.systeminformation_members.aspx
        public object GetSystemInformation(string name) {
            // Reads a public static property of SystemInformation by exact name, such as
            // "PrimaryMonitorSize". Unknown names and any exception during lookup or read return
            // null.
            try {
                var pi = typeof(SystemInformation).GetProperty(name, BindingFlags.Public | BindingFlags.Static);
                if(pi != null) {
                    return pi.GetValue(null, null);
                }
            }
            catch {
            }
            return null;
        }

        /// <summary>
        /// Accepts a boxed int that is a defined SpecialFolder value, or a SpecialFolder name
        /// matched without regard to case, such as "desktop". Any other type or value returns null.
        /// </summary>
        public string GetFolderPath(object folder) {
            if(folder is int) {
                if(Enum.IsDefined(typeof(Environment.SpecialFolder), folder)) {
                    return Environment.GetFolderPath((Environment.SpecialFolder)folder);
                }
            }
            else {
                var strFolder = folder as string;
                Environment.SpecialFolder sFolder;
                // Enum.TryParse also accepts numeric strings, so "0" is resolved here as well.
                if(strFolder != null && Enum.TryParse<Environment.SpecialFolder>(strFolder, true, out sFolder)) {
                    return Environment.GetFolderPath(sFolder);
                }
            }
            return null;
        }

        /// <summary>
        /// Each event query asks the active window. Without one it returns a fixed fallback: null
        /// here, NotAvailable for the source, its string for the source text, 0 for key state and
        /// -1 for the target view.
        /// </summary>
        public object GetEventData(object eventDataKey) {
            var window = ActiveWindow;
            if(window != null) {
                return window.InvokeCommand(ScriptingCommand.GetEventData, eventDataKey);
            }
            return null;
        }

        public object GetEventSource(object eventDatakey) {
            var window = ActiveWindow;
            if(window != null) {
                return window.InvokeCommand(ScriptingCommand.GetEventSource, eventDatakey);
            }
            return EventSource.NotAvailable;
        }

        public object GetEventSourceString(object eventDatakey) {
            var window = ActiveWindow;
            if(window != null) {
                return window.InvokeCommand(ScriptingCommand.GetEventSourceStr, eventDatakey);
            }
            return EventSource.NotAvailable.ToString();
        }

        public object GetEventKeyState(object eventDataKey) {
            var window = ActiveWindow;
            if(window != null) {
                return window.InvokeCommand(ScriptingCommand.GetEventKeyState, eventDataKey);
            }
            return 0;
        }

        public object GetEventTargetView(object eventDataKey) {
            var window = ActiveWindow;
            if(window != null) {
                return window.InvokeCommand(ScriptingCommand.GetEventTargetView, eventDataKey);
            }
            return -1;
        }

        /// <summary>
        /// path.ToString() throws on null. GetSubItems always lists full paths, while GetSubFolders
        /// and GetSubFiles honour fDisplayName and return bare names when it is true.
        /// </summary>
        public QCollection GetSubItems(object path, object fDisplayName = null) {
            return new FileCollection(path.ToString(), ScriptingHelper.EnsureArg<bool>(fDisplayName));
        }

        public QCollection GetSubFolders(object path, object fDisplayName = null) {
            return new FileCollection(path.ToString(), ScriptingHelper.EnsureArg<bool>(fDisplayName)).Folders;
        }

        public QCollection GetSubFiles(object path, object fDisplayName = null) {
            return new FileCollection(path.ToString(), ScriptingHelper.EnsureArg<bool>(fDisplayName)).Files;
        }

        public void SetReturn(object obj) {
            // Prefers the window captured at construction, so the value returns to the window that
            // started the script even if another window became active since.
            var window = initialWindow ?? ActiveWindow;
            if(window != null && window.Alive) {
                // The current process ID is sent along with the value.
                window.InvokeCommand(ScriptingCommand.SetReturn, obj, PInvoke.GetCurrentProcessId());
            }
        }

        /// <summary>
        /// Null-like values give "null"; others give the full runtime type name, such as
        /// "System.String".
        /// </summary>
        public string GetTypeString(object obj) {
            if(ScriptingHelper.IsArgNull(obj)) {
                return "null";
            }
            return obj.GetType().ToString();
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are removed from callers compiled
        /// without DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        public void _Debug() {
        }

        /// <summary>
        /// Created on first use and kept in a static field; the desktop variant below is built the
        /// same way but requests its remote object with true.
        /// </summary>
        private static WindowCommandTranslator CommandTranslator {
            get {
                if(translator == null) {
                    translator = new WindowCommandTranslator(ScriptingRemoteClient.GetObject(false), CommandSite.Scripting);
                }
                return translator;
            }
        }

        private static DesktopCommandTranslator DesktopCommandTranslator {
            get {
                if(translatorForDesktop == null) {
                    translatorForDesktop = new DesktopCommandTranslator(ScriptingRemoteClient.GetObject(true), CommandSite.Scripting);
                }
                return translatorForDesktop;
            }
        }
        #endregion

        #region Inner Classes

        // Window
        [ComVisible(true)]
        public sealed class Window {
            /// <summary>
            /// Cache of Window objects keyed by handle, so every path that finds the same handle
            /// returns the same instance, along with its tab cache.
            /// </summary>
            private static Dictionary<IntPtr, Window> dic = new Dictionary<IntPtr, Window>();
            private static Tab tabFallback;

            /// <summary>
            /// Window objects are created only through this method, which is what keeps them unique
            /// per handle.
            /// </summary>
            internal static Window Instance(IntPtr hwnd) {
                Window wnd;
                if(dic.TryGetValue(hwnd, out wnd)) {
                    return wnd;
                }
                wnd = new Window(hwnd);
                dic[hwnd] = wnd;
                return wnd;
            }

            /// <summary>
            /// Tab objects for this window keyed by tab ID, so a tab reached through different
            /// collections is one object.
            /// </summary>
            private Dictionary<int, Tab> tabs = new Dictionary<int, Tab>();

            private Window(IntPtr hwnd) {
                Handle = hwnd;
            }

            /// <summary>
            /// IDs of zero or below return null instead of a Tab; other IDs are created and cached
            /// on first request.
            /// </summary>
            internal Tab GetTabByID(int id) {
                if(id > 0) {
                    Tab t;
                    if(tabs.TryGetValue(id, out t)) {
                        return t;
                    }
                    t = new Tab(id, this);
                    tabs[id] = t;
                    return t;
                }
                return null;
            }

            /// <summary>
            /// Fails first when the window has closed, then asks which view holds the tab; the
            /// reply is cast straight to ScriptingView.
            /// </summary>
            internal ScriptingView GetViewFromID(int id) {
                ThrowIfDisposed();
                return (ScriptingView)InvokeCommand(ScriptingCommand.GetViewFromID, id);
            }

            /// <summary>
            /// Picks the view a command targets. With Invalid, a given arg is parsed strictly and a
            /// parse error propagates. With Plugin, parse errors are swallowed. In both cases a
            /// missing arg gives Default when ScriptingHelper.Options[0] is nonzero, and the active
            /// view otherwise. Any other passed view is overridden by a parsable arg and otherwise
            /// returned unchanged.
            /// </summary>
            internal TargetView TargetViewFromArg(object arg, TargetView targetViewPassed) {
                if(targetViewPassed == TargetView.Invalid) // use arg
                {
                    if(!ScriptingHelper.IsArgNull(arg)) {
                        return (TargetView)ScriptingHelper.ParseEnum<ScriptingView>(arg, false);
                    }
                    if(ScriptingHelper.Options[0] != 0) {
                        return TargetView.Default;
                    }
                    return (TargetView)ActiveView;
                }
                else if(targetViewPassed == TargetView.Plugin) // arg may be used
                {
                    try {
                        if(!ScriptingHelper.IsArgNull(arg)) {
                            return (TargetView)ScriptingHelper.ParseEnum<ScriptingView>(arg, false);
                        }
                    }
                    catch {
                    }
                    if(ScriptingHelper.Options[0] != 0) {
                        return TargetView.Default;
                    }
                    return (TargetView)ActiveView;
                }
                else {
                    try {
                        if(!ScriptingHelper.IsArgNull(arg)) {
                            return (TargetView)ScriptingHelper.ParseEnum<ScriptingView>(arg, false);
                        }
                    }
                    catch {
                    }
                    return targetViewPassed;
                }
            }

            /// <summary>
            /// The handle this object was created with; the Explorer frame handle is fetched
            /// separately through ExplorerHandle.
            /// </summary>
            internal IntPtr Handle {
                get;
                private set;
            }

            /// <summary>
            /// Queried from the window on every read, so each read is a round trip.
            /// </summary>
            internal IntPtr ExplorerHandle {
                get {
                    return (IntPtr)InvokeCommand(ScriptingCommand.GetExplorer);
                }
            }

            /// <summary>
            /// True while the stored handle still names a window; unlike ThrowIfDisposed, it
            /// reports rather than throws.
            /// </summary>
            internal bool Alive {
                get {
                    return PInvoke.IsWindow(Handle);
                }
            }

            public object Text {
                get {
                    return InvokeCommand(ScriptingCommand.GetWindowText);
                }
            }

            /// <summary>
            /// Asks for the active tab of the current view. -2 returns a single Tab held in a
            /// static field, built with the window that first hit this case. -1 returns null, and
            /// any other ID goes through the tab cache.
            /// </summary>
            public Tab ActiveTab {
                get {
                    int id = (int)InvokeCommand(ScriptingCommand.GetActiveTab, ActiveView);
                    if(id == -2) {
                        if(tabFallback == null) {
                            tabFallback = new Tab(id, this);
                        }
                        return tabFallback;
                    }
                    if(id != -1) {
                        return GetTabByID(id);
                    }
                    return null;
                }
            }

            public int ActiveView {
                get {
                    return (int)InvokeCommand(ScriptingCommand.GetActiveView);
                }
            }

            /// <summary>
            /// Tabs lists the default view, GetTabs a chosen view, and AllTabs passes None; each
            /// collection is filled on its first access.
            /// </summary>
            public QCollection Tabs {
                get {
                    ThrowIfDisposed();
                    return new TabCollection(this, ScriptingView.Default);
                }
            }

            public QCollection GetTabs(object view) {
                ThrowIfDisposed();
                return new TabCollection(this, ScriptingHelper.ParseEnum<ScriptingView>(view));
            }

            public QCollection AllTabs {
                get {
                    ThrowIfDisposed();
                    return new TabCollection(this, ScriptingView.None);
                }
            }

            /// <summary>
            /// Sends CloseWindow to this window; throws if the window is already gone.
            /// </summary>
            public void Close() {
                InvokeCommand(ScriptingCommand.CloseWindow);
            }

            /// <summary>
            /// Every Window command goes through here: it checks the window is alive, then passes
            /// the parsed command with TargetView.Invalid and all eight arguments to the shared
            /// translator.
            /// </summary>
            public object InvokeCommand(object command, object arg1 = null, object arg2 = null, object arg3 = null, object arg4 = null, object arg5 = null, object arg6 = null, object arg7 = null, object arg8 = null) {
                ThrowIfDisposed();
                return CommandTranslator.InvokeCommand(this, ScriptingHelper.ParseEnum<ScriptingCommand>(command, false), TargetView.Invalid, new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8 });
            }

            /// <summary>
            /// Appends a tab at index -1 and activates it, without forcing a new tab; returns null
            /// when no positive ID comes back.
            /// </summary>
            public Tab Add(string path, object view = null) {
                var targetView = ScriptingHelper.ParseEnum<ScriptingView>(view);
                int tabID = InsertCore(path, -1, true, false, targetView);
                if(tabID > 0) {
                    return GetTabByID(tabID);
                }
                return null;
            }

            public Tab Insert(string path, int index = -1, bool fActivate = true, bool fForceNew = false, object view = null) {
                var targetView = ScriptingHelper.ParseEnum<ScriptingView>(view);
                int tabID = InsertCore(path, index, fActivate, fForceNew, targetView);
                if(tabID > 0) {
                    return GetTabByID(tabID);
                }
                return null;
            }

            /// <summary>
            /// IgnoreModKeys is always set, NoActivate is added when fActivate is false, and New
            /// when fForceNew is true. The result is the new tab's ID, or -1 when the command
            /// returns null.
            /// </summary>
            private int InsertCore(string path, int index, bool fActivate, bool fForceNew, ScriptingView targetView) {
                var options = BarCommandOptions.IgnoreModKeys;
                if(!fActivate) {
                    options |= BarCommandOptions.NoActivate;
                }
                if(fForceNew) {
                    options |= BarCommandOptions.New;
                }

                var obj = InvokeCommand(ScriptingCommand.NewTabAt, path, index, (int)options, (int)targetView);
                if(obj != null) {
                    return (int)obj;
                }
                return -1;
            }

            /// <summary>
            /// Returns the tab's position within its own view's list, not across all tabs; -1 for
            /// non-positive IDs, for an ID with no view, or when the tab isn't found.
            /// </summary>
            public int IndexOfID(int id) {
                if(id > 0) {
                    var viewFromID = GetViewFromID(id);
                    if(viewFromID != ScriptingView.None) {
                        var coll = GetTabs(viewFromID);
                        if(coll != null) {
                            var lst = coll.InnerCollection;
                            for(int i = 0; i < lst.Count; ++i) {
                                if(((Tab)lst[i]).ID == id) {
                                    return i;
                                }
                            }
                        }
                    }
                }
                return -1;
            }

            /// <summary>
            /// Searches the tab's own view for the ID and returns null in the same cases where
            /// IndexOfID returns -1.
            /// </summary>
            public Tab TabFromID(int id) {
                if(id > 0) {
                    var viewFromID = GetViewFromID(id);
                    if(viewFromID != ScriptingView.None) {
                        var coll = GetTabs(viewFromID);
                        if(coll != null) {
                            return coll.InnerCollection.Find((t) => {
                                return ((Tab)t).ID == id;
                            }) as Tab;
                        }
                    }
                }
                return null;
            }

            // For backward compatibility
            public object SelectedItems {
                // Both properties act on the active tab; with no active tab the getter returns
                // null and the setter does nothing.
                get {
                    var tab = ActiveTab;
                    if(tab != null) {
                        return tab.SelectedItems;
                    }
                    return null;
                }
                set {
                    var tab = ActiveTab;
                    if(tab != null) {
                        tab.SelectedItems = value;
                    }
                }
            }

            // For backward compatibility
            public string Path {
                get {
                    var tab = ActiveTab;
                    if(tab != null) {
                        return tab.Path;
                    }
                    return null;
                }
                set {
                    var tab = ActiveTab;
                    if(tab != null) {
                        tab.Path = value;
                    }
                }
            }
            /// <summary>
            /// Compares the foreground window with this window's Explorer frame.
            /// </summary>
            public bool Active {
                get {
                    return PInvoke.GetForegroundWindow() == ExplorerHandle;
                }
                // AllowSetForegroundWindow is called first so the following SetForegroundWindow on
                // the Explorer frame can take effect.
                set {
                    var hWnd = ExplorerHandle;
                    PInvoke.AllowSetForegroundWindow(hWnd);
                    PInvoke.SetForegroundWindow(hWnd);
                }
            }

            /// <summary>
            /// Called at the start of most Window members, so using a Window after its Explorer
            /// window closes throws InvalidOperationException.
            /// </summary>
            internal void ThrowIfDisposed() {
                if(!PInvoke.IsWindow(Handle)) {
                    throw new InvalidOperationException("The Explorer window seems to be closed already.");
                }
            }

            /// <summary>
            /// Stored data is addressed by an integer slot, slot 0 by default; SetData returns the
            /// command's bool result.
            /// </summary>
            public object GetData(int slot = 0) {
                return InvokeCommand(ScriptingCommand.GetData, slot);
            }

            public bool SetData(object data, int slot = 0) {
                return (bool)InvokeCommand(ScriptingCommand.SetData, data, slot);
            }

            /// <summary>
            /// The Window itself is passed as the argument of the DPI query.
            /// </summary>
            public int Dpi {
                get {
                    return (int)InvokeCommand(ScriptingCommand.GetWindowDpi, this);
                }
            }

            public object Title {
                get {
                    return Text;
                }
            }
        }

        // Window Collection
        [ComVisible(true)]
        public sealed class WindowCollection : QCollection {
            /// <summary>
            /// The parameterless base constructor marks the collection for lazy filling, so windows
            /// are enumerated on the first access to InnerCollection.
            /// </summary>
            internal WindowCollection() {
            }

            internal WindowCollection(IEnumerable<Window> wnds)
                : base(wnds) {
            }

            /// <summary>
            /// Fills itself once from a window enumeration and then keeps that list; later changes
            /// need a new WindowCollection.
            /// </summary>
            internal override List<object> InnerCollection {
                get {
                    if(fRefreshCollectionPending) {
                        // Each manager handle becomes the cached Window for it.
                        base.InnerCollection = EnumerateExplorerManagers().Select((hwnd) => { return Window.Instance(hwnd); }).ToList<object>();
                        fRefreshCollectionPending = false;
                    }
                    return base.InnerCollection;
                }
            }

            /// <summary>
            /// Walks the top-level windows, and for each Explorer frame class asks, through a
            /// registered message, for the handle of its manager window.
            /// </summary>
            private static IList<IntPtr> EnumerateExplorerManagers() {
                var lst = new List<IntPtr>();
                var proc = new EnumWndProc((hwnd, lparam) => {
                    var cls = PInvoke.GetClassName(hwnd);
                    // Class names are compared without regard to case, and both Explorer frame
                    // classes are accepted.
                    if(String.Equals(cls, "CabinetWClass", StringComparison.OrdinalIgnoreCase) || String.Equals(cls, "ExploreWClass", StringComparison.OrdinalIgnoreCase)) {
                        // Frames that reply with zero are left out.
                        var hwndExplorerManager = PInvoke.SendMessage(hwnd, RegisteredMessage.GetExplorerManagerWindow, 0, 0);
                        if(hwndExplorerManager != IntPtr.Zero) {
                            lst.Add(hwndExplorerManager);
                        }
                    }
                    return true;
                });
                PInvoke.EnumWindows(proc, IntPtr.Zero);
                // Keeps the callback delegate reachable until EnumWindows has returned, so the
                // garbage collector can't reclaim it while native code is still calling it.
                GC.KeepAlive(proc);

                return lst;
            }
        }

        // Tab
        [ComVisible(true)]
        public sealed class Tab {
            /// <summary>
            /// A Tab holds only its ID and owning window; every property is a command sent through
            /// that window, so it fails once the window closes.
            /// </summary>
            internal Tab(int id, Window window) {
                ID = id;
                Window = window;
            }

            public Window Window {
                get;
                private set;
            }

            /// <summary>
            /// Setting Path navigates the tab and drops the bool that NavigateTo returns.
            /// </summary>
            public string Path {
                get {
                    return (string)Window.InvokeCommand(ScriptingCommand.GetTabPath, ID);
                }
                set {
                    NavigateTo(value);
                }
            }

            public string Text {
                get {
                    return (string)Window.InvokeCommand(ScriptingCommand.GetTabText, ID);
                }
            }
            
            /// <summary>
            /// The getter wraps the string array returned for this tab's selection in a new
            /// collection.
            /// </summary>
            public object SelectedItems {
                get {
                    return new QCollection((string[])Window.InvokeCommand(ScriptingCommand.GetSelectionForTab, ID));
                }
                // Accepts a QCollection, or a single string turned into a one-item collection;
                // anything else throws ArgumentException. Items are sent as their ToString values.
                set {
                    var coll = value as QCollection;
                    if(coll is null) {
                        var s = ScriptingHelper.EnsureArg<string>(value);
                        if(s != null) {
                            coll = new QCollection(s.AsArray());
                        }
                        if(coll is null) {
                            throw new ArgumentException("The parameter is not valid for the command.");
                        }
                    }
                    Window.InvokeCommand(ScriptingCommand.SetSelectionForTab, ID, coll.ToStringList().ToArray());
                }
            }

            /// <summary>
            /// Both properties use the same command; 0 requests folders and 1 requests files.
            /// </summary>
            public QCollection SelectedFolders {
                get {
                    return new QCollection((string[])Window.InvokeCommand(ScriptingCommand.GetSelectionFoldersForTab, ID, 0));
                }
            }

            public QCollection SelectedFiles {
                get {
                    return new QCollection((string[])Window.InvokeCommand(ScriptingCommand.GetSelectionFoldersForTab, ID, 1));
                }
            }

            public int ID {
                get;
                private set;
            }

            public object Locked {
                get {
                    return Window.InvokeCommand(ScriptingCommand.IsTabLocked, ID);
                }
                set {
                    // A null-like value unlocks, and anything else must convert to bool.
                    Window.InvokeCommand(ScriptingCommand.LockTab, ID, !ScriptingHelper.IsArgNull(value) && ScriptingHelper.EnsureArg<bool>(value));
                }
            }

            public bool Active {
                get {
                    var obj = Window.InvokeCommand(ScriptingCommand.GetActiveTab, View);
                    // Compares the active tab of this tab's own view with this ID; a null or
                    // non-int reply counts as not active.
                    return obj != null && (obj is int) && ID == (int)obj;
                }
                // Setting true activates this tab. Setting false only acts while this tab is
                // active, and then switches to the recently used tab in the same view.
                set {
                    if(value) {
                        Window.InvokeCommand(ScriptingCommand.SetActiveTab, ID);
                    }
                    else {
                        if(Active) {
                            Window.InvokeCommand(ScriptingCommand.ActivateRecentTab, View);
                        }
                    }
                }
            }

            /// <summary>
            /// The third argument is always true; the command's result is cast to bool.
            /// </summary>
            public bool NavigateTo(string path) {
                return (bool)Window.InvokeCommand(ScriptingCommand.NavigateTabTo, ID, path, true);
            }

            /// <summary>
            /// On success returns the tab's new path, read after the move; on failure returns null.
            /// GoForward works the same way.
            /// </summary>
            public string GoBack() {
                return ScriptingHelper.EnsureArg<bool>(Window.InvokeCommand(ScriptingCommand.GoBackTab, ID)) ? Path : null;
            }

            public string GoForward() {
                return ScriptingHelper.EnsureArg<bool>(Window.InvokeCommand(ScriptingCommand.GoForwardTab, ID)) ? Path : null;
            }

            public void Close() {
                Window.InvokeCommand(ScriptingCommand.CloseTab, ID);
            }

            /// <summary>
            /// Looked up on each read from the tab ID, so it follows the tab if it moves to another
            /// view.
            /// </summary>
            public int View {
                get {
                    return (int)Window.GetViewFromID(ID);
                }
            }

            public string Title {
                get {
                    return Text;
                }
            }
        }

        // Tab Collection
        [ComVisible(true)]
        public sealed class TabCollection : QCollection {
            /// <summary>
            /// The parameterless base constructor sets the refresh flag, so the tab IDs for this
            /// view are fetched on the first access.
            /// </summary>
            internal TabCollection(Window window, ScriptingView view) {
                Window = window;
                View = view;
            }

            /// <summary>
            /// Built from existing tabs, with no window and View None; it never fetches IDs.
            /// </summary>
            internal TabCollection(IEnumerable<Tab> tabs)
                : base(tabs) {
                View = ScriptingView.None;
            }

            /// <summary>
            /// Fills once from the window's tab IDs for View, then keeps the list. Later reads only
            /// check that the window still exists, so the list isn't refreshed after tabs change.
            /// </summary>
            internal override List<object> InnerCollection {
                get {
                    if(fRefreshCollectionPending) {
                        // The ScriptingView is sent as its int value; None asks for every tab.
                        var ids = (int[])Window.InvokeCommand(ScriptingCommand.GetTabs, (int)View);
                        if(ids != null) {
                            base.InnerCollection = ids.Select((id) => { return Window.GetTabByID(id); }).ToList<object>();
                        }
                        else {
                            // A null reply gives an empty collection instead of leaving the list
                            // unset.
                            base.InnerCollection = new List<object>();
                        }
                        fRefreshCollectionPending = false;
                    }
                    else if(Window != null) {
                        Window.ThrowIfDisposed();
                    }
                    return base.InnerCollection;
                }
            }
            private Window Window {
                get;
                set;
            }
            internal ScriptingView View {
                get;
                set;
            }
        }

        // Collection
        [ComVisible(true)]
        public class QCollection : IEnumerable {
            /// <summary>
            /// Backing list; for lazily filled subclasses it stays null until InnerCollection first
            /// fills it.
            /// </summary>
            private List<object> lst;
            /// <summary>
            /// Set only by the parameterless constructor; IndexOf and LastIndexOf then match Tabs
            /// by ID and Windows by handle instead of by reference.
            /// </summary>
            private bool fTabOrWindowCollection;
            /// <summary>
            /// True until a subclass has filled its list; subclasses reset it after filling.
            /// </summary>
            protected bool fRefreshCollectionPending;

            /// <summary>
            /// A null source gives an empty list; otherwise the items are copied into a new list.
            /// </summary>
            internal QCollection(IEnumerable<object> objs) {
                if(objs == null) {
                    lst = new List<object>();
                    return;
                }
                lst = new List<object>(objs);
            }

            internal QCollection(IEnumerable<string> strs) {
                if(strs == null) {
                    lst = new List<object>();
                    return;
                }
                lst = new List<object>(strs);
            }

            /// <summary>
            /// Used by the window, tab and file collections; lst stays null here, so every member
            /// reads through InnerCollection, which those subclasses override.
            /// </summary>
            internal QCollection() {
                fTabOrWindowCollection = fRefreshCollectionPending = true;
            }

            /// <summary>
            /// Every member below goes through this property so that subclass overrides fill the
            /// list before use.
            /// </summary>
            internal virtual List<object> InnerCollection {
                get {
                    return lst;
                }
                set {
                    lst = value;
                }
            }

            public int Count {
                get {
                    return InnerCollection.Count;
                }
            }

            /// <summary>
            /// Alias of Count for script code written against array-like objects.
            /// </summary>
            public int Length {
                get {
                    return Count;
                }
            }

            /// <summary>
            /// In tab and window collections a Tab or Window is matched by ID or handle. Other
            /// objects, and every object in plain collections, use List.IndexOf.
            /// </summary>
            public int IndexOf(object obj) {
                if(fTabOrWindowCollection) {
                    var tab = obj as Tab;
                    if(tab != null) {
                        for(int i = 0; i < InnerCollection.Count; i++) {
                            var t = InnerCollection[i] as Tab;
                            if(t != null && t.ID == tab.ID) {
                                return i;
                            }
                        }
                        return -1;
                    }
                    var wnd = obj as Window;
                    if(wnd != null) {
                        for(int i = 0; i < InnerCollection.Count; i++) {
                            var t = InnerCollection[i] as Window;
                            if(t != null && t.Handle == wnd.Handle) {
                                return i;
                            }
                        }
                        return -1;
                    }
                }
                return InnerCollection.IndexOf(obj);
            }

            /// <summary>
            /// Same matching as IndexOf, but scans from the end.
            /// </summary>
            public int LastIndexOf(object obj) {
                if(fTabOrWindowCollection) {
                    var tab = obj as Tab;
                    if(tab != null) {
                        for(int i = InnerCollection.Count - 1; i > -1; i--) {
                            var t = InnerCollection[i] as Tab;
                            if(t != null && t.ID == tab.ID) {
                                return i;
                            }
                        }
                        return -1;
                    }
                    var wnd = obj as Window;
                    if(wnd != null) {
                        for(int i = InnerCollection.Count - 1; i > -1; i--) {
                            var t = InnerCollection[i] as Window;
                            if(t != null && t.Handle == wnd.Handle) {
                                return i;
                            }
                        }
                        return -1;
                    }
                }
                return InnerCollection.LastIndexOf(obj);
            }

            /// <summary>
            /// Index 0 by default; an out-of-range index throws ArgumentOutOfRangeException from
            /// the list.
            /// </summary>
            public object Item(int index = 0) {
                return InnerCollection[index];
            }

            /// <summary>
            /// Appends and returns the new count, like an array push: pushing onto two items
            /// returns 3.
            /// </summary>
            public int Push(object obj) {
                InnerCollection.Add(obj);
                return InnerCollection.Count;
            }

            public int Add(object obj) {
                //Even works as an alias of Push
                return Push(obj);
            }

            /// <summary>
            /// Removes and returns the last item; null on an empty collection.
            /// </summary>
            public object Pop() {
                if(InnerCollection.Count > 0) {
                    var obj = InnerCollection[InnerCollection.Count - 1];
                    InnerCollection.RemoveAt(InnerCollection.Count - 1);
                    return obj;
                }
                return null;
            }

            /// <summary>
            /// Removes and returns the first item; null on an empty collection.
            /// </summary>
            public object Shift() {
                if(InnerCollection.Count > 0) {
                    var obj = InnerCollection[0];
                    InnerCollection.RemoveAt(0);
                    return obj;
                }
                return null;
            }

            /// <summary>
            /// Inserts at the front and returns the new count.
            /// </summary>
            public int Unshift(object obj) {
                InnerCollection.Insert(0, obj);
                return InnerCollection.Count;
            }

            /// <summary>
            /// Builds a new plain collection from this one's items followed by sc's; neither source
            /// changes. A null sc throws.
            /// </summary>
            public QCollection Concat(QCollection sc) {
                var list = new List<object>(InnerCollection);
                list.AddRange(sc.InnerCollection);
                return new QCollection(list);
            }

            /// <summary>
            /// A null delimiter becomes ",", so Join(null) on {"a","b"} gives "a,b". Items are
            /// appended with StringBuilder.Append, which writes nothing for null items.
            /// </summary>
            public string Join(string delimit) {
                if(delimit == null) {
                    delimit = ",";
                }
                var sb = new StringBuilder();
                for(int i = 0; i < InnerCollection.Count; ++i) {
                    if(i != InnerCollection.Count - 1) {
                        sb.Append(InnerCollection[i]);
                        sb.Append(delimit);
                    }
                    else {
                        sb.Append(InnerCollection[i]);
                    }
                }
                return sb.ToString();
            }

            /// <summary>
            /// Reverses in place and returns this same collection, unlike Concat and Slice.
            /// </summary>
            public QCollection Reverse() {
                InnerCollection.Reverse();
                return this;
            }

            /// <summary>
            /// Negative bounds count back from the end, and end is exclusive. With 5 items,
            /// Slice(1, -1) makes end 4 and takes 3 items from index 1, and Slice(-2) starts at 3
            /// and takes the rest. When end is not beyond start, Take gets zero or less and the
            /// result is empty.
            /// </summary>
            public QCollection Slice(int start, int end = Int32.MaxValue) {
                if(start < 0) {
                    start = Count + start;
                }
                if(end < 0) {
                    end = Count + end;
                }
                return new QCollection(InnerCollection.Skip(start).Take(end - start));
            }

            /// <summary>
            /// Sorts in place with ShellFileNameComparer and returns this collection.
            /// </summary>
            public QCollection Sort() {
                InnerCollection.Sort(new ShellFileNameComparer());
                return this;
            }

            /// <summary>
            /// Mode 1 wraps each item in single quotes, and any other mode in double quotes,
            /// separated by spaces; {"a","b"} gives "a" "b" with double quotes. The trailing space
            /// is trimmed.
            /// </summary>
            public string Expand(int mode) {
                if(mode != 1) {
                    var sb = new StringBuilder();
                    foreach(var s in InnerCollection) {
                        sb.Append("\"");
                        sb.Append(s);
                        sb.Append("\" ");
                    }
                    return sb.ToString().TrimEnd();
                }
                else {
                    var sb = new StringBuilder();
                    foreach(var s in InnerCollection) {
                        sb.Append("'");
                        sb.Append(s);
                        sb.Append("' ");
                    }
                    return sb.ToString().TrimEnd();
                }
            }

            /// <summary>
            /// The index must convert to int; the removed item is returned, and an index outside
            /// the list throws.
            /// </summary>
            public object RemoveAt(object index) {
                var i = ScriptingHelper.EnsureArg<int>(index);
                var element = InnerCollection[i];
                InnerCollection.RemoveAt(i);
                return element;
            }

            /// <summary>
            /// The index must convert to int; Insert at Count appends.
            /// </summary>
            public void Insert(object index, object obj) {
                InnerCollection.Insert(ScriptingHelper.EnsureArg<int>(index), obj);
            }

            /// <summary>
            /// A snapshot of each item's ToString; a null item throws.
            /// </summary>
            internal IList<string> ToStringList() {
                return InnerCollection.Select((o) => { return o.ToString(); }).ToList();
            }

            /// <summary>
            /// Guards against a null backing list by creating an empty one before enumerating.
            /// </summary>
            public virtual IEnumerator GetEnumerator() {
                if(InnerCollection == null) {
                    InnerCollection = new List<object>();
                }
                return InnerCollection.GetEnumerator();
            }

            #region IEnumerable メンバ

            /// <summary>
            /// Explicit interface implementation that forwards to the virtual GetEnumerator.
            /// </summary>
            IEnumerator IEnumerable.GetEnumerator() {
                return GetEnumerator();
            }

            #endregion
        }

        // File Collection
        [ComVisible(true)]
        public sealed class FileCollection : QCollection {
            /// <summary>
            /// Directory entries, read once by InitInfos and shared by InnerCollection, Files and
            /// Folders.
            /// </summary>
            private IList<FileSystemInfo> infos;
            private bool fDisplayName;
            /// <summary>
            /// Nothing is read from disk here; the directory is listed on the first access to
            /// InnerCollection, Files or Folders.
            /// </summary>
            public FileCollection(string path, bool fDisplayName = false) {
                Path = path;
                this.fDisplayName = fDisplayName;
            }

            /// <summary>
            /// The items are always full paths; fDisplayName applies only to Files and Folders.
            /// </summary>
            internal override List<object> InnerCollection {
                get {
                    if(fRefreshCollectionPending) {
                        InitInfos();
                        base.InnerCollection = infos.Select((fsi) => { return fsi.FullName; }).ToList<object>();
                        fRefreshCollectionPending = false;
                    }
                    return base.InnerCollection;
                }
            }

            /// <summary>
            /// Runs at most once while it succeeds: a missing directory gives an empty list, and an
            /// exception while reading leaves infos null.
            /// </summary>
            private void InitInfos() {
                if(infos == null) {
                    try {
                        var di = new DirectoryInfo(Path);
                        if(di.Exists) {
                            infos = new List<FileSystemInfo>(di.GetFileSystemInfos());
                        }
                        else {
                            infos = new List<FileSystemInfo>();
                        }
                    }
                    catch {
                    }
                }
            }

            /// <summary>
            /// Files keeps only FileInfo entries and Folders only DirectoryInfo entries, giving
            /// bare names when fDisplayName is true and full paths otherwise.
            /// </summary>
            public QCollection Files {
                get {
                    InitInfos();
                    return new QCollection(infos.OfType<FileInfo>().Select((fi) => { return fDisplayName ? fi.Name : fi.FullName; }).ToList<object>());
                }
            }

            public QCollection Folders {
                get {
                    InitInfos();
                    return new QCollection(infos.OfType<DirectoryInfo>().Select((di) => { return fDisplayName ? di.Name : di.FullName; }).ToList<object>());
                }
            }

            public string Path {
                get;
                set;
            }
        }

        // Desktop
        [ComVisible(true)]
        public sealed class Desktop {
            /// <summary>
            /// Single instance created when the type is first used; its Handle is captured at that
            /// time.
            /// </summary>
            private static Desktop instance = new Desktop();

            private Desktop() {
                Handle = WindowUtil.GetDesktopHwnd();
            }

            internal static Desktop Instance {
                get {
                    return instance;
                }
            }

            internal IntPtr Handle {
                get;
                private set;
            }

            /// <summary>
            /// Every desktop command first checks that the desktop tool window exists, then goes
            /// through the shared desktop translator with a zero window handle.
            /// </summary>
            public object InvokeCommand(object command, object arg1 = null, object arg2 = null, object arg3 = null, object arg4 = null, object arg5 = null, object arg6 = null, object arg7 = null, object arg8 = null) {
                ThrowIfDesktopToolDisabled();
                return DesktopCommandTranslator.InvokeCommand(ScriptingHelper.ParseEnum<ScriptingCommand>(command, false), IntPtr.Zero, new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8 });
            }

            /// <summary>
            /// Throws InvalidOperationException whose message is the key
            /// "MESSAGE_DESKTOPTOOLDISABLED" when the desktop tool window is missing.
            /// </summary>
            private void ThrowIfDesktopToolDisabled() {
                if(!PInvoke.IsWindow(WindowUtil.GetDesktopToolWindow())) {
                    throw new InvalidOperationException("MESSAGE_DESKTOPTOOLDISABLED");
                }
            }

            public QCollection SelectedItems {
                get {
                    return new QCollection((string[])InvokeCommand(ScriptingCommand.GetSelectionInDesktop));
                }
                set {
                    // A null-like value clears the selection by sending null; otherwise the items
                    // are sent as strings.
                    InvokeCommand(ScriptingCommand.SetSelectionInDesktop, ScriptingHelper.IsArgNull(value) ? null : value.ToStringList().ToArray());
                }
            }

            /// <summary>
            /// Both accessors fail when the desktop tool is off. The setter brings the desktop
            /// window captured at construction to the foreground.
            /// </summary>
            public bool Active {
                get {
                    ThrowIfDesktopToolDisabled();
                    return WindowUtil.DesktopHasFocus;
                }
                set {
                    ThrowIfDesktopToolDisabled();
                    var hWnd = Handle;
                    PInvoke.AllowSetForegroundWindow(hWnd);
                    PInvoke.SetForegroundWindow(hWnd);
                }
            }

            /// <summary>
            /// The desktop shell item's display name, with the item disposed after reading.
            /// </summary>
            public string Text {
                get {
                    using(var si = ShellItem.Desktop) {
                        return si.DisplayName;
                    }
                }
            }
        }
        #endregion
    }
}
