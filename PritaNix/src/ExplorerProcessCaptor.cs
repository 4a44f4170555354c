/*
 * Hooks ShellExecute so that folder opens, and launches of explorer.exe itself, can be handed to
 * ExplorerOpener in place of the shell's own window. Execute returns 0 when it has taken the
 * request and 1 (S_FALSE) to let the shell carry on. A startup selection and view pass between
 * processes as per-user "Volatile" registry values: Execute writes the selection, and
 * ReadSelection reads it back and by default deletes both. InitializeUser keeps the
 * EnableShellExecuteHooks policy value in step with the CaptureWindowByShellExeHook setting by
 * running a helper executable and recording the outcome in a marker value.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using PritaNix.Interop;
using System.Text.RegularExpressions;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
// ReSharper disable RedundantNameQualifier

namespace PritaNix {
    /// <summary>
    /// The fixed Guid is this class's COM class ID, so any registration of the hook has to carry
    /// the same value.
    /// </summary>
    [ComVisible(true)]
    [Guid("D2BF470E-ED1C-487F-AAAA-2BD8835EB6CE")]
    public class ExplorerProcessCaptor :
        IShellExecuteHook {
        /// <summary>
        /// There are two paths. An item that is a folder, or one of two literal shell paths, is
        /// redirected subject to the verb rules. Otherwise, a launch of explorer.exe has its
        /// command line parsed and is redirected. Every exit that is not an explicit 0 returns 1.
        /// </summary>
        public int Execute(ref SHELLEXECUTEINFO sei) {
            // fEntered is one static flag for all threads, cleared in finally. Any ShellExecute
            // that reaches the hook while another call is inside passes straight through, from
            // this thread or any other.
            if(fEntered) {
                return 1; // "Do nothing" (S_FALSE)
            }
            try {
                fEntered = true;
                Config.Initialize(false); // Idempotent
                if(!Config.Bool(Scts.CaptureWindow)) {
                    return 1; // "Do nothing" (S_FALSE)
                }
                // An ID list is used only when the mask declares one and the pointer is non-null.
                // Otherwise lpFile is read as a path string.
                bool hasIdl = ((sei.fMask & SEEMASK.IDLIST) != 0) && (sei.lpIDList != IntPtr.Zero);
                if(hasIdl || sei.lpFile != IntPtr.Zero) {
                    using(ShellItem sho = hasIdl ? new ShellItem(sei.lpIDList, false) : new ShellItem(Marshal.PtrToStringUni(sei.lpFile))) {
                        // The shell path is matched both bare and with the "shell:" prefix,
                        // ignoring case.
                        if(sho.IsFolder ||
                           String.Equals(sho.Path, "::{52205FD8-5DFB-447D-801A-D0B52F2E83E1}", StringComparison.OrdinalIgnoreCase) ||
                           String.Equals(sho.Path, "shell:::{52205fd8-5dfb-447d-801a-d0b52f2e83e1}", StringComparison.OrdinalIgnoreCase)) {

                            string verb = Marshal.PtrToStringUni(sei.lpVerb);
                            bool forceBypass = false;

                            // The new-process verb is always left to the shell.
                            if(String.Equals(verb, VERB_OPENPROC, StringComparison.OrdinalIgnoreCase)) {
                                return 1;
                            }
                            if(String.Equals(verb, VERB_OPEN_NEWWINDOW, StringComparison.OrdinalIgnoreCase)) {
                                // On Windows 10 and later, opennewwindow on the default path sets
                                // forceBypass, so the configured start location is opened instead.
                                // Any other folder, or the default path when NoCaptureWinKeyAndE
                                // is set, passes through, first moving the next window to the
                                // mouse's monitor if that option is on.
                                if(QEnvironment.IsWindows10AndLater) {
                                    forceBypass = PathString.IsDefaultPath(sho.Path);
                                    if(!forceBypass || Config.Bool(Scts.NoCaptureWinKeyAndE)) {
                                        if(Config.Bool(Scts.OpenFolderInCurrentMonitor))
                                            WindowUtil.SetNextWindowScreen(Control.MousePosition);
                                        return 1;
                                    }
                                }
                                else if((sei.fMask != (SEEMASK.IDLIST | SEEMASK.NOASYNC | SEEMASK.WAITFORINPUTIDLE)
                                    || !String.Equals("::{031E4825-7B94-4DC3-B131-E946B44C8DD5}", sho.Path, StringComparison.OrdinalIgnoreCase)) // Libraries
                                    && (Config.Bool(Scts.NoCaptureWinKeyAndE)
                                        || sei.fMask != (SEEMASK.INVOKEIDLIST | SEEMASK.ASYNCOK)
                                        || !String.Equals("::{20D04FE0-3AEA-1069-A2D8-08002B30309D}", sho.Path, StringComparison.OrdinalIgnoreCase))) { // Computer
                                    // Before Windows 10, opennewwindow is captured only in two
                                    // cases: Libraries with mask exactly
                                    // IDLIST|NOASYNC|WAITFORINPUTIDLE, or Computer with mask
                                    // exactly INVOKEIDLIST|ASYNCOK while NoCaptureWinKeyAndE is
                                    // off. Every other request reaches here and passes through.
                                    if(Config.Bool(Scts.OpenFolderInCurrentMonitor))
                                        WindowUtil.SetNextWindowScreen(Control.MousePosition);
                                    return 1;
                                }
                            }
                            else {
                                // For any other verb, only an empty verb, "open" and the two tab
                                // verbs go on to capture. Anything else is left to the shell.
                                if(!String.IsNullOrEmpty(verb) &&
                                  !String.Equals(verb, "EvbeTec.openInTab", StringComparison.OrdinalIgnoreCase) &&
                                  !String.Equals(verb, "EvbeTec.openNewTab", StringComparison.OrdinalIgnoreCase) &&
                                  !String.Equals(verb, VERB_OPEN, StringComparison.OrdinalIgnoreCase)) {
                                    return 1;
                                }
                                // Prevent ZIP from being opened in a new tab/window
                                if(String.IsNullOrEmpty(verb) || String.Equals(verb, VERB_OPEN, StringComparison.OrdinalIgnoreCase)) {
                                    // A compressed file that reached this branch is passed through
                                    // unless the default command for its extension is Explorer's
                                    // /idlist command.
                                    if(PathString.IsCompressedFile(sho.Path) && !defaultVerbIsExplore(PathString.GetExtension(sho.Path))) {
                                        return 1;
                                    }
                                }
                            }
                            // Items on the user's exclusion list are never captured, whatever the
                            // verb.
                            if(WindowCaptureManager.IsExcluded(sho)) {
                                return 1;
                            }
                            // With MoveCaptorWindow off, Point.Empty is passed in place of the
                            // mouse position.
                            Point pt = Config.Bool(Scts.MoveCaptorWindow) ? Control.MousePosition : Point.Empty;

                            ItemIDList[] idls;
                            if(forceBypass) {
                                // Open the configured default start location instead
                                Guid fixedID;
                                switch(QEnvironment.DefaultLaunchTo) {
                                    // DefaultLaunchTo 1 maps to the Computer known folder and 3 to
                                    // Downloads. Any other value leaves Guid.Empty, which selects
                                    // the fixed shell path below.
                                    case 1:
                                        fixedID = COMGUIDS.FOLDERID_ComputerFolder;
                                        break;
                                    case 3:
                                        fixedID = COMGUIDS.FOLDERID_Downloads;
                                        break;
                                    default: // For 'Home'
                                        fixedID = Guid.Empty;
                                        break;
                                }
                                if(fixedID != Guid.Empty) {
                                    using (ShellItem fixedTargetSItem = new ShellItem(fixedID)) {
                                        idls = (fixedTargetSItem.ItemIDList).AsArray();
                                    }
                                }
                                else {
                                    using(ShellItem fixedTargetSItem = new ShellItem("shell:::{679f85cb-0220-4080-b29b-5540cc05aab6}")) {
                                        idls = (fixedTargetSItem.ItemIDList).AsArray();
                                    }
                                }
                            }
                            else {
                                idls = (sho.ItemIDList).AsArray();
                            }
                            // When Delegate accepts the ID list, the open is broadcast and 0 stops
                            // the shell from opening its own window. When it declines, the shell
                            // proceeds, optionally on the monitor under the mouse.
                            if(ExplorerOpener.Delegate(idls, pt, TargetView.None, BarCommandOptions.None)) {
                                ShellExtHelper.BroadCastShellFileOpened();
                                return 0;
                            }
                            if(Config.Bool(Scts.OpenFolderInCurrentMonitor))
                                WindowUtil.SetNextWindowScreen(Control.MousePosition);
                            return 1;
                        }
                    }
                }
                if(sei.lpFile != IntPtr.Zero) {
                    // Win+key Redirector
                    string st = Marshal.PtrToStringUni(sei.lpFile);
                    // Matches explorer.exe by bare name or by the full path from
                    // QEnvironment.ExplorerPath, ignoring case. Any arguments come separately in
                    // lpParameters.
                    if(String.Equals("explorer.exe", st, StringComparison.OrdinalIgnoreCase)
                       || String.Equals(QEnvironment.ExplorerPath, st, StringComparison.OrdinalIgnoreCase)) {
                        // When GetShellTrayWnd returns zero, the launch is not redirected.
                        if(WindowUtil.GetShellTrayWnd() == IntPtr.Zero) {
                            return 1;
                        }
                        {
                            ShellItem sho = null;
                            BarCommandOptions bco = BarCommandOptions.None;

                            if(sei.lpParameters != IntPtr.Zero) {
                                string strParam = Marshal.PtrToStringUni(sei.lpParameters);
                                if(!String.IsNullOrEmpty(strParam)) {
                                    string pathRoot, pathSelection;
                                    // Parameters without a /root or /select switch are used whole
                                    // as the path. For example, "C:\Temp" opens C:\Temp with no
                                    // selection.
                                    if(!TryParseCommandlineParams(strParam, out pathRoot, out pathSelection)) {
                                        pathRoot = strParam;
                                    }
                                    // Resolution may show UI owned by the caller's hwnd, and it
                                    // uses the long resolver timeout.
                                    sho = new ShellItem(pathRoot, sei.hwnd, ResolveOption.UI, Resolver.InitializeResolverLongTimeout());
                                    if(!sho.Available) {
                                        sho = null;
                                        pathSelection = null;
                                    }
                                    else if(!sho.IsFolder) {
                                        // A file path is replaced by its parent folder and the
                                        // file's item is disposed. If the parent is unavailable or
                                        // not a folder, both the folder and the selection are
                                        // dropped.
                                        var tmp = sho;
                                        sho = sho.Parent;
                                        tmp.Dispose();
                                        if(!sho.Available || !sho.IsFolder) {
                                            sho.Dispose();
                                            sho = null;
                                            pathSelection = null;
                                        }
                                    }
                                    // The selection is stored for the opened window to read back
                                    // through ReadSelection. StartUpSelection in the options
                                    // signals that one is waiting.
                                    if(!String.IsNullOrEmpty(pathSelection)) {
                                        WriteSelection(pathSelection);
                                        bco |= BarCommandOptions.StartUpSelection;
                                    }
                                }
                            }
                            IntPtr pidl;
                            // With no usable path, the users' Libraries known folder is the
                            // fallback. If that lookup fails too, nothing is opened here and the
                            // method returns 1.
                            if(sho == null && PInvoke.SHGetKnownFolderIDList(
                                COMGUIDS.FOLDERID_UsersLibraries, 0, IntPtr.Zero, out pidl)
                                == 0) {
                                sho = new ShellItem(pidl, true);
                            }
                            if(sho != null && sho.Available) {
                                using(sho) {
                                    if(WindowCaptureManager.IsExcluded(sho)) {
                                        return 1;
                                    }
                                    Point pt = Config.Bool(Scts.MoveCaptorWindow) ? Control.MousePosition : Point.Empty;
                                    if(ExplorerOpener.Delegate(sho.ItemIDList.AsArray(), pt, TargetView.None, bco)) {
                                        ShellExtHelper.BroadCastShellFileOpened();
                                        return 0;
                                    }
                                    if(Config.Bool(Scts.OpenFolderInCurrentMonitor))
                                        WindowUtil.SetNextWindowScreen(pt);
                                    // When Delegate declines, the folder is opened with
                                    // PerformNew. Only if that also fails does the shell run
                                    // explorer.exe itself.
                                    if(ExplorerOpener.PerformNew(sho.ItemIDList.AsArray(), TargetView.None, 0)) {
                                        return 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex) {
                // Errors are logged and never rethrown into the shell; the call then returns 1.
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
            finally {
                fEntered = false;
            }
            return 1;
        }

        // To avoid entering a loop
        static volatile bool fEntered;

        /// <summary>
        /// Verbs are compared against lpVerb ignoring case.
        /// </summary>
        const string VERB_OPEN = "open";
        const string VERB_OPEN_NEWWINDOW = "opennewwindow";
        const string VERB_OPENPROC = "opennewprocess";

        /// <summary>
        /// Queries the file association for the extension's command string into a 260-character
        /// buffer. Returns true only when that string equals Explorer's /idlist command with
        /// %SystemRoot% expanded, compared case-sensitively. An empty extension, a failed query or
        /// any other command gives false.
        /// </summary>
        static bool defaultVerbIsExplore(string ext) {
            if(!String.IsNullOrEmpty(ext)) {
                StringBuilder verb = new StringBuilder(260);
                int size = verb.Capacity;
                if(MCR.SUCCEEDED(PInvoke.AssocQueryString(ASSOCF.NONE, ASSOCSTR.COMMAND, ext, null, verb, ref size))) {
                    return verb.ToString() == PathString.ExpandEnvironmentVariables("%SystemRoot%\\Explorer.exe /idlist,%I,%L");
                }
            }
            return false;
        }

        /// <summary>
        /// Reads /root and /select switches, with ',' also allowed as the leading separator, from
        /// an explorer command line. A quoted value has its quotes trimmed. For a selection, the
        /// path is the selection's directory, or the Computer folder when the selection is a drive.
        /// Example: "/select,C:\Temp\a.txt" gives path "C:\Temp" and selection "C:\Temp\a.txt".
        /// </summary>
        static bool TryParseCommandlineParams(string param, out string path, out string selection) {
            selection = null;
            Regex rx = new Regex(@"( ?(/|,)select, ?((?<SELQ>""[^""/]+"")|(?<SEL>[^,/]+))" +
                                 @"| ?(/|,)root,\s?((?<ROOTQ>""[^""/]+"")|(?<ROOT>[^,/]+)))+", RegexOptions.IgnoreCase);
            Match m = rx.Match(param);
            if(m.Success) {
                Group gpSel = m.Groups["SEL"];
                Group gpSelQ = m.Groups["SELQ"];
                Group gpRoot = m.Groups["ROOT"];
                Group gpRootQ = m.Groups["ROOTQ"];
                try {
                    // Root groups are checked first, so when both switches appear the root is
                    // opened and selection stays null.
                    if(gpRoot.Success) {
                        path = gpRoot.Value;
                        return true;
                    }
                    if(gpRootQ.Success) {
                        path = gpRootQ.Value.Trim('"');
                        return true;
                    }
                    if(gpSel.Success) {
                        selection = gpSel.Value;
                        if(PathString.IsDrive(selection)) {
                            path = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
                        }
                        else {
                            // If GetDirectoryName throws, the empty catch leads to a false return
                            // with path null, while selection keeps the value already assigned.
                            path = Path.GetDirectoryName(selection);
                        }
                        return true;
                    }
                    if(gpSelQ.Success) {
                        selection = gpSelQ.Value.Trim('"');
                        if(PathString.IsDrive(selection)) {
                            path = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
                        }
                        else {
                            path = Path.GetDirectoryName(selection);
                        }
                        return true;
                    }
                }
                catch {
                }
            }
            path = null;
            return false;
        }

        /// <summary>
        /// Stores the selection under the per-user Volatile key, passed through
        /// PathString.LimitLength with 5120. Any failure is swallowed, so the open goes ahead
        /// without a selection.
        /// </summary>
        static void WriteSelection(string pathSelection) {
            try {
                using(RegistryKey root = RegistryUtil.OpenUserRoot("Volatile", true, true)) {
                    root.SetValue("StartUpSelection", PathString.LimitLength(pathSelection, 5120));
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Returns the stored selection, or null when the key is missing or on any error. Unless
        /// fNoDelete is set, the selection and the view value are both deleted, so each is consumed
        /// by one read.
        /// </summary>
        internal static string ReadSelection( bool fNoDelete = false) {
            try {
                using(RegistryKey root = RegistryUtil.OpenUserRoot("Volatile", true, false)) {
                    if(root != null) {
                        string result = RegistryUtil.GetValueSafe<string>(root, "StartUpSelection", null);
                        if(!fNoDelete) {
                            root.DeleteValue("StartUpSelection", false);
                            root.DeleteValue("StartUpSelectionView", false);
                        }
                        return result;
                    }
                }
            }
            catch {}
            return null;
        }

        /// <summary>
        /// Stored as an int. ReadSelectionView reads it back, and ReadSelection deletes it together
        /// with the selection.
        /// </summary>
        internal static void WriteSelectionView(TargetView targetView) {
            try {
                using(RegistryKey root = RegistryUtil.OpenUserRoot("Volatile", true, true)) {
                    root.SetValue("StartUpSelectionView", (int)targetView);
                }
            }
            catch {}
        }

        /// <summary>
        /// A missing key or value, or any error, gives TargetView.Invalid. Any stored int is cast
        /// straight to TargetView.
        /// </summary>
        internal static TargetView ReadSelectionView() {
            try {
                using(RegistryKey root = RegistryUtil.OpenUserRoot("Volatile", true, false)) {
                    if(root != null) {
                        return (TargetView)RegistryUtil.GetValueSafe<int>(root, "StartUpSelectionView", (int)TargetView.Invalid);
                    }
                }
            }
            catch {}
            return TargetView.Invalid;
        }

        /// <summary>
        /// Reconciles the CaptureWindowByShellExeHook setting with the per-user
        /// EnableShellExecuteHooks policy value. If the setting is on and the policy is off, the
        /// helper runs with /y and the policy is re-read; on failure the setting is turned off and
        /// saved. If the setting is off and the marker says this program enabled the policy, the
        /// helper runs with /n. If the policy still reads on afterwards, the setting is turned back
        /// on.
        /// </summary>
        internal static void InitializeUser() {
            if(Config.Bool(Scts.CaptureWindowByShellExeHook)) {
                bool val = false;
                using(RegistryKey enableKey = Registry.CurrentUser.OpenSubKey(REG_ENABLESHELLEXECUTEHOOKS)) {
                    if(enableKey != null) {
                        object objVal = enableKey.GetValue(VAL_ENABLESHELLEXECUTEHOOKS);
                        // Only an int value of exactly 1 counts as enabled. A missing key or
                        // value, another type or any other number counts as off.
                        val = objVal != null && objVal is int && (int)objVal == 1;
                    }
                }
                if(!val) {
                    {
                        string exePath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) +
                                         @"\EvbeTec\ShellExt\ShellExecuteHook\EnableShellExecuteHook.exe";
                        // If the helper is missing, an error dialog is shown and val stays false.
                        if(!File.Exists(exePath)) {
                            ErrorDialog.Show(ErrorKind.EnableShellExecuteHooksNotFound, IntPtr.Zero, null, null, null);
                        }
                        else {
                            try {
                                ProcessStartInfo info = new ProcessStartInfo(exePath) { Arguments = "/y" };
                                // WaitForExit blocks until the helper finishes, so the re-read
                                // below sees its effect. A failed launch is swallowed, and the
                                // re-read then reflects the unchanged policy.
                                Process.Start(info).WaitForExit();
                            }
                            catch { }
                            using(RegistryKey enableKey = Registry.CurrentUser.OpenSubKey(REG_ENABLESHELLEXECUTEHOOKS)) {
                                if(enableKey != null) {
                                    object objVal = enableKey.GetValue(VAL_ENABLESHELLEXECUTEHOOKS);
                                    val = objVal != null && objVal is int && (int)objVal == 1;
                                }
                            }
                        }
                    }
                }
                // The marker records whether the policy ended up enabled. If the user root cannot
                // be opened, nothing is recorded.
                using(RegistryKey root = RegistryUtil.OpenUserRoot(true)) {
                    if(root != null) {
                        if(val) {
                            root.SetValue("ShellExecuteHookEnabledByEvbeTec", 1);
                            return;
                        }
                        else {
                            root.SetValue("ShellExecuteHookEnabledByEvbeTec", 0);
                            Config.Set(Scts.CaptureWindowByShellExeHook, false);
                            Config.Save(root);
                        }
                    }
                }
            }
            else {
                using(RegistryKey root = RegistryUtil.OpenUserRoot(true)) {
                    if(root != null) {
                        object oBoolByEvbeTec = root.GetValue("ShellExecuteHookEnabledByEvbeTec");
                        // The marker is consulted only here. A policy the marker does not claim is
                        // left untouched when the setting is off.
                        if(oBoolByEvbeTec != null && oBoolByEvbeTec is int && (int)oBoolByEvbeTec != 0) {
                            bool val = false;
                            using(RegistryKey enableKey = Registry.CurrentUser.OpenSubKey(REG_ENABLESHELLEXECUTEHOOKS)) {
                                if(enableKey != null) {
                                    object objVal = enableKey.GetValue(VAL_ENABLESHELLEXECUTEHOOKS);
                                    val = objVal != null && objVal is int && (int)objVal == 1;
                                }
                            }
                            if(val) {
                                string exePath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) +
                                                 @"\EvbeTec\ShellExt\ShellExecuteHook\EnableShellExecuteHook.exe";
                                if(!File.Exists(exePath)) {
                                    ErrorDialog.Show(ErrorKind.EnableShellExecuteHooksNotFound, IntPtr.Zero, null, null, null);
                                }
                                else {
                                    try {
                                        ProcessStartInfo info = new ProcessStartInfo(exePath) { Arguments = "/n" };
                                        Process.Start(info).WaitForExit();
                                    }
                                    catch { }
                                    using(RegistryKey enableKey = Registry.CurrentUser.OpenSubKey(REG_ENABLESHELLEXECUTEHOOKS)) {
                                        if(enableKey != null) {
                                            object objVal = enableKey.GetValue(VAL_ENABLESHELLEXECUTEHOOKS);
                                            val = objVal != null && objVal is int && (int)objVal == 1;
                                        }
                                    }
                                }
                            }
                            // Disabling counts as done when the policy now reads off, or already
                            // did, and the marker is cleared.
                            if(!val) {
                                root.SetValue("ShellExecuteHookEnabledByEvbeTec", 0);
                                return;
                            }
                            root.SetValue("ShellExecuteHookEnabledByEvbeTec", 1);
                            Config.Set(Scts.CaptureWindowByShellExeHook, true);
                            Config.Save(root);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads the machine-wide policy value, where any nonzero int means enabled. A missing key
        /// or value, a non-int or a read error all report true, so only an explicit 0 reports
        /// false. The per-user checks above, by contrast, require exactly 1.
        /// </summary>
        internal static bool EnabledInLocalMachine {
            get {
                try {
                    using(RegistryKey enableKey = Registry.LocalMachine.OpenSubKey(REG_ENABLESHELLEXECUTEHOOKS)) {
                        if(enableKey != null) {
                            object val = enableKey.GetValue(VAL_ENABLESHELLEXECUTEHOOKS);
                            if(val != null && val is int) {
                                return (int)val != 0;
                            }
                        }
                    }
                }
                catch { }
                return true;
            }
        }

        /// <summary>
        /// The same key path and value name serve both the per-user and the machine-wide reads.
        /// </summary>
        private const string REG_ENABLESHELLEXECUTEHOOKS =
            @"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer";
        private const string VAL_ENABLESHELLEXECUTEHOOKS = "EnableShellExecuteHooks";
    }
}
