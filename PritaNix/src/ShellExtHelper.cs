/*
 * Registers and removes shell integration under HKCU: a COM context menu handler for items and for
 * folder backgrounds, static Folder verbs whose drop target is StaticVerbInvocation, and an
 * Autoplay open-folder handler. The removal paths delete only their own keys and then prune parent
 * keys left empty, so other programs' entries survive. The class also keeps localized menu and
 * dialog strings in a volatile user key for the shell extension to read back, and maps a site
 * window's class name to a VerbSource. Most methods swallow or log registry exceptions, but
 * InstallFolderStaticVerbs has no handler, so its failures reach the caller.
 */
using System;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
    using static Interop.MCR;

    internal static class ShellExtHelper {
        /// <summary>
        /// Both keys sit under HKCU\Software\Classes and so apply to the current user only;
        /// AllFilesystemObjects covers every file and folder, while Directory\Background covers the
        /// empty area of a folder view.
        /// </summary>
        private const string KEY_CMHANDLER_ITEM       = @"Software\Classes\AllFilesystemObjects\shellex\ContextMenuHandlers\EvbeTec";
        private const string KEY_CMHANDLER_BACKGROUND = @"Software\Classes\Directory\Background\shellex\ContextMenuHandlers\EvbeTec";

        // The HRESULTs the shell extensions return.
        public const int S_OK = 0;
        public const int E_FAIL = unchecked((int)0x80004005);
        public const int E_NOTIMPL = unchecked((int)0x80004001);
        public const int E_OUTOFMEMORY = unchecked((int)0x8007000E);

        /// <summary>
        /// True only when the key exists and its default value equals DynamicVerbInvocation's GUID
        /// in braced form, compared without regard to case; a key that names another CLSID counts
        /// as disabled.
        /// </summary>
        public static Boolean IsItemContextMenuHandlerEnabled {
            get {
                using(RegistryKey rk = Registry.CurrentUser.OpenSubKey(KEY_CMHANDLER_ITEM)) {
                    if(rk != null) {
                        String key = typeof(DynamicVerbInvocation).GUID.ToString("B");
                        return String.Equals(key, rk.GetValue("") as String, StringComparison.OrdinalIgnoreCase);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Same check as the item handler, made against the folder-background key.
        /// </summary>
        public static Boolean IsBackgroundContextMenuHandlerEnabled {
            get {
                using(RegistryKey rk = Registry.CurrentUser.OpenSubKey(KEY_CMHANDLER_BACKGROUND)) {
                    if(rk != null) {
                        String key = typeof(DynamicVerbInvocation).GUID.ToString("B");
                        return String.Equals(key, rk.GetValue("") as String, StringComparison.OrdinalIgnoreCase);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Installing writes the handler CLSID as the default value. Removing walks up from the
        /// EvbeTec key and deletes each parent only when nothing else is left in it, so entries of
        /// other handlers under AllFilesystemObjects survive. Any registry failure is swallowed.
        /// </summary>
        public static void InstallItemContextMenuHandler(Boolean fInstall) {
            try {
                if(fInstall) {
                    // CreateSubKey opens the key if it already exists, so installing again just
                    // overwrites the default value.
                    using(RegistryKey rk = Registry.CurrentUser.CreateSubKey(KEY_CMHANDLER_ITEM)) {
                        rk.SetValue("", typeof(DynamicVerbInvocation).GUID.ToString("B"));
                    }
                }
                else {
                    using(RegistryKey rkClasses = Registry.CurrentUser.OpenSubKey(@"Software\Classes", true)) {
                        if(rkClasses != null) {
                            // Starts true so that AllFilesystemObjects is kept whenever it cannot
                            // be opened; each level below follows the same pattern with its own
                            // flag.
                            Boolean hasSiblings = true;
                            using(RegistryKey rkAllFSObjs = rkClasses.OpenSubKey("AllFilesystemObjects", true)) {
                                if(rkAllFSObjs != null) {
                                    Boolean shouldExist = true;
                                    using(RegistryKey rkShellEx = rkAllFSObjs.OpenSubKey("shellex", true)) {
                                        if(rkShellEx != null) {
                                            Boolean anyHandlers = true;
                                            using(RegistryKey rkHandlers = rkShellEx.OpenSubKey("ContextMenuHandlers", true)) {
                                                if(rkHandlers != null) {
                                                    // With throwOnMissingSubKey false, an absent EvbeTec
                                                    // key is not an error, so removing twice is
                                                    // harmless.
                                                    rkHandlers.DeleteSubKeyTree("EvbeTec", false);
                                                    // Only subkeys are counted here, so a
                                                    // ContextMenuHandlers key that holds nothing but
                                                    // values is still deleted.
                                                    anyHandlers = (rkHandlers.GetSubKeyNames().Length > 0);
                                                }
                                            }
                                            if(!anyHandlers) {
                                                rkShellEx.DeleteSubKeyTree("ContextMenuHandlers", false);
                                            }
                                            // shellex is kept if it still holds any subkey or
                                            // value; AllFilesystemObjects is tested the same way
                                            // one level up.
                                            shouldExist = (rkShellEx.GetSubKeyNames().Length > 0 || rkShellEx.GetValueNames().Length > 0);
                                        }
                                    }
                                    if(!shouldExist) {
                                        rkAllFSObjs.DeleteSubKeyTree("shellex", false);
                                    }
                                    hasSiblings = (rkAllFSObjs.GetSubKeyNames().Length > 0 || rkAllFSObjs.GetValueNames().Length > 0);
                                }
                            }
                            if(!hasSiblings) {
                                rkClasses.DeleteSubKeyTree("AllFilesystemObjects", false);
                            }
                        }
                    }
                }
            }
            catch(Exception) { }
        }

        /// <summary>
        /// fUnregistering matters only for removal: it runs the cleanup for each user hive that
        /// RegistryUtil.ForEachUsers enumerates, instead of only the current user.
        /// </summary>
        public static void InstallBackgroundContextMenuHandler(Boolean fInstall, Boolean fUnregistering = false) {
            try {
                if(fInstall) {
                    using(RegistryKey rkDirBg = Registry.CurrentUser.CreateSubKey(KEY_CMHANDLER_BACKGROUND)) {
                        rkDirBg.SetValue("", typeof(DynamicVerbInvocation).GUID.ToString("B"));
                    }
                }
                else {
                    // Delete followings if last sibling
                    //   HKCU\Software\Classes\Directory\Background\shellex
                    //   HKCU\Software\Classes\Directory\Background
                    Action<RegistryKey> deleteSubKey = rkUser => {
                        // The lambda takes a user root, so the same pruning runs against HKCU or
                        // against another user's hive.
                        using(RegistryKey rkClasses = rkUser.OpenSubKey(@"Software\Classes", true)) {
                            if(rkClasses != null) {
                                RegistryUtil.DeleteSubkeyIfNoSiblings(rkClasses, @"Directory\Background\shellex\ContextMenuHandlers\EvbeTec");
                            }
                        }
                    };
                    if(fUnregistering) { // enumerate users for the sake of admin unregistering other users
                        RegistryUtil.ForEachUsers(deleteSubKey, noEnumSubtree:true);
                    }
                    else {
                        using(RegistryKey rkUser = Registry.CurrentUser) {
                            if(rkUser != null) {
                                deleteSubKey(rkUser);   // only for current user
                            }
                        }
                    }
                }
            }
            catch(Exception) { }
        }

        /// <summary>
        /// Installing writes the Folder verbs through CreateVerbKey, which names
        /// StaticVerbInvocation as each verb's DropTarget so the shell hands it the selected
        /// folders. Removing deletes each verb key and tolerates keys that are already gone. Unlike
        /// the other installers, nothing here catches registry exceptions.
        /// </summary>
        public static void InstallFolderStaticVerbs(Boolean fInstall) {
            if(fInstall && IsInstallationSustained) {
                using(RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"Software\Classes\Folder\shell")) {
                    // openInTab is always hidden on the desktop, while openNewTab and openInView
                    // are hidden there only when the NoCaptureDesktop setting is on.
                    CreateVerbKey(rk, "EvbeTec.openInTab"  , StringResources.EnsureSafeLength(StringResources.Global._Global[1]), true);
                    CreateVerbKey(rk, "EvbeTec.openNewTab" , StringResources.EnsureSafeLength(StringResources.Global._Global[3]), Config.Bool(Scts.NoCaptureDesktop));
                    CreateVerbKey(rk, "EvbeTec.openInView" , StringResources.EnsureSafeLength(StringResources.Global._Global[4]), Config.Bool(Scts.NoCaptureDesktop));
                    if(QEnvironment.IsWindows10AndLater) {
                        // On Windows 10 and later, the built-in opennewwindow verb is rewritten
                        // with an empty DelegateExecute, and a replacement EvbeTec.openNewWindow
                        // verb is added with its own DelegateExecute CLSID.
                        CreateVerbKey(rk, "opennewwindow", null, false, strOverwriteDelegateExecute: String.Empty);
                        CreateVerbKey(rk, "EvbeTec.openNewWindow", null, true, "{11dbb47c-a525-400b-9e80-a54615a090c0}");
                        using(RegistryKey rkNewWindow = rk.CreateSubKey("EvbeTec.openNewWindow")) {
                            // These values go in after CreateVerbKey has built the key, adding to
                            // it; MUIVerb takes the menu text from a resource in
                            // windows.storage.dll, and ProgrammaticAccessOnly keeps the verb off
                            // the visible menu.
                            rkNewWindow.SetValue("LaunchExplorerFlags", 0x1, RegistryValueKind.DWord);
                            rkNewWindow.SetValue("MUIVerb", "@windows.storage.dll,-8517", RegistryValueKind.String);
                            rkNewWindow.SetValue("ProgrammaticAccessOnly", String.Empty, RegistryValueKind.String);
                        }
                    }
                    // The separator is a verb key that carries nothing but CommandFlags.
                    using(RegistryKey rkSeparator = rk.CreateSubKey("EvbeTec.separator")) {
                        rkSeparator.SetValue("CommandFlags", 0x8, RegistryValueKind.DWord);
                    }
                }
            }
            else {
                using(RegistryKey rkClasses = Registry.CurrentUser.OpenSubKey("Software\\Classes", true)) {
                    if(rkClasses != null) {
                        rkClasses.DeleteSubKeyTree("Folder\\shell\\EvbeTec.openInTab", false);
                        rkClasses.DeleteSubKeyTree("Folder\\shell\\EvbeTec.openNewTab", false);
                        rkClasses.DeleteSubKeyTree("Folder\\shell\\EvbeTec.openInView", false);
                        rkClasses.DeleteSubKeyTree("Folder\\shell\\EvbeTec.separator", false);
                        rkClasses.DeleteSubKeyTree("Folder\\shell\\opennewwindow", false);
                        rkClasses.DeleteSubKeyTree("Folder\\shell\\EvbeTec.openNewWindow", false);
                        RegistryUtil.DeleteSubkeyIfNoSiblings(rkClasses, "Folder\\shell\\EvbeTec.openInTab");
                    }
                }
            }
        }

        /// <summary>
        /// Activation puts the EvbeTec verbs first in the Folder verb order and points the Autoplay
        /// open-folder handler at EvbeTec.openInTab. Deactivation clears the order only if it still
        /// mentions EvbeTec, then removes the Autoplay handler through DeleteAutoPlayHandler.
        /// Exceptions are logged, not thrown.
        /// </summary>
        public static void ActivateFolderStaticVerbs(Boolean fActive) {
            try {
                if(fActive && IsInstallationSustained) {
                    using(RegistryKey rkShell = Registry.CurrentUser.CreateSubKey(@"Software\Classes\Folder\shell")) {
                        if(rkShell == null) {
                            throw new Exception("Failed to create subkey in the registry - CurrentUser\\Software\\Classes\\Folder\\shell");
                        }
                        // The comma-separated default value of a shell key orders its verbs, so
                        // EvbeTec.openInTab becomes the default action when a folder is opened.
                        rkShell.SetValue("", "EvbeTec.openInTab, EvbeTec.openNewTab, EvbeTec.openInView, opennewwindow, EvbeTec.separator");
                        if(QEnvironment.IsWindows10AndLater) {
                            // Prevent "Open in new window" appearing in the Quick Access
                            using(RegistryKey rkOpenNewWindow = rkShell.CreateSubKey(@"opennewwindow\command")) {
                                rkOpenNewWindow?.SetValue("DelegateExecute", String.Empty, RegistryValueKind.String);
                            }
                        }
                    }
                    // InvokeProgID Folder together with InvokeVerb EvbeTec.openInTab makes
                    // Autoplay's open-folder choice run the tab verb; the other values rebuild the
                    // display text and icon from shell32 resources.
                    using(RegistryKey rkMSOpenFolder = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\AutoplayHandlers\Handlers\MSOpenFolder")) {
                        // Do not use registry sample (default value)
                        rkMSOpenFolder.SetValue("Action", "@%SystemRoot%\\system32\\shell32.dll,-17410", RegistryValueKind.ExpandString);
                        rkMSOpenFolder.SetValue("DefaultIcon", "%SystemRoot%\\system32\\shell32.dll,-5", RegistryValueKind.ExpandString);
                        rkMSOpenFolder.SetValue("InvokeProgID", "Folder");
                        rkMSOpenFolder.SetValue("InvokeVerb", "EvbeTec.openInTab");
                        rkMSOpenFolder.SetValue("Provider", "@%SystemRoot%\\system32\\shell32.dll,-17411", RegistryValueKind.ExpandString);
                    }
                }
                else {
                    using(RegistryKey rkShell = Registry.CurrentUser.OpenSubKey(@"Software\Classes\Folder\shell", true)) {
                        if(rkShell != null) {
                            if(rkShell.GetValue("") is String value) {
                                // Any value containing EvbeTec, which includes both exact strings
                                // listed, is reset to an empty string rather than deleted; a value
                                // written by someone else is left alone.
                                if(value == "EvbeTec.openInTab, EvbeTec.openNewTab, opennewwindow, EvbeTec.separator"
                                || value == "EvbeTec.openInTab, EvbeTec.openNewTab, EvbeTec.openInView, opennewwindow, EvbeTec.separator"
                                || value.Contains("EvbeTec")) {
                                    rkShell.SetValue("", String.Empty, RegistryValueKind.String);
                                }
                            }
                            if(QEnvironment.IsWindows10AndLater) {
                                // CreateSubKey opens the command key, creating it if absent, only
                                // to remove the DelegateExecute value written on activation; a
                                // missing value is ignored.
                                using(RegistryKey rkOpenNewWindow = rkShell.CreateSubKey(@"opennewwindow\command")) {
                                    rkOpenNewWindow?.DeleteValue("DelegateExecute", false);
                                }
                            }
                        }
                    }
                    DeleteAutoPlayHandler();
                }
            }
            catch(Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
        }

        /// <summary>
        /// Deletes MSOpenFolder only when its InvokeVerb still equals EvbeTec.openInTab, so a
        /// handler later changed by the user or another program is kept. Handlers is removed
        /// afterwards only when it has no subkeys left.
        /// </summary>
        public static void DeleteAutoPlayHandler() {
            using(RegistryKey rkAutoplayHandlers = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\AutoplayHandlers", true)) {
                if(rkAutoplayHandlers != null) {
                    var deleteSubKey = false;
                    using(RegistryKey rk = rkAutoplayHandlers.OpenSubKey(@"Handlers\MSOpenFolder")) {
                        if(rk != null && (rk.GetValue("InvokeVerb") as String) == "EvbeTec.openInTab") {
                            deleteSubKey = true;
                        }
                    }
                    if(deleteSubKey) {
                        rkAutoplayHandlers.DeleteSubKeyTree(@"Handlers\MSOpenFolder", throwOnMissingSubKey:false);
                        Boolean deleteHandlerKeyIfEmpty = false;
                        // Handlers is reopened after the deletion, so the emptiness test sees what
                        // the deletion left behind.
                        using(RegistryKey rk = rkAutoplayHandlers.OpenSubKey(@"Handlers")) {
                            if(rk != null) {
                                deleteHandlerKeyIfEmpty = (rk.GetSubKeyNames().Length == 0);
                            }
                        }
                        if(deleteHandlerKeyIfEmpty) {
                            rkAutoplayHandlers.DeleteSubKeyTree(@"Handlers", false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always returns true, so the install and activate branches depend only on their flag
        /// argument.
        /// </summary>
        private static Boolean IsInstallationSustained {
            get { return true; }
        }

        /// <summary>
        /// Builds one verb key: an optional display name, MultiSelectModel Document,
        /// OnlyInBrowserWindow set or cleared by fDisableInDesktop, a DropTarget naming
        /// StaticVerbInvocation's CLSID, and a command that runs explorer.exe on the item. A null
        /// userFriendlyName leaves any existing default value untouched. Failures are logged per
        /// verb, so the caller goes on to the next verb.
        /// </summary>
        private static void CreateVerbKey(RegistryKey rkShell, String verb, String userFriendlyName, Boolean fDisableInDesktop, String strOverwriteDelegateExecute = null) {
            try {
                using(RegistryKey rkVerb = rkShell.CreateSubKey(verb)) {
                    if(userFriendlyName != null) {
                        rkVerb.SetValue("", userFriendlyName, RegistryValueKind.String);
                    }
                    rkVerb.SetValue("MultiSelectModel", "Document", RegistryValueKind.String);
                    if(fDisableInDesktop) {
                        rkVerb.SetValue("OnlyInBrowserWindow", String.Empty);
                    }
                    else {
                        // Deleting with throwOnMissingValue false lets a verb that was hidden on
                        // the desktop become visible again on reinstall.
                        rkVerb.DeleteValue("OnlyInBrowserWindow", false);
                    }
                    using(RegistryKey rkDropTarget = rkVerb.CreateSubKey("DropTarget")) {
                        rkDropTarget.SetValue("CLSID", typeof(StaticVerbInvocation).GUID.ToString("B"), RegistryValueKind.String);
                    }
                    using(RegistryKey rkCommand = rkVerb.CreateSubKey("command")) {
                        // ExpandString lets %SystemRoot% expand when the shell runs the command,
                        // and %1 stands for the clicked item.
                        rkCommand.SetValue("", @"%SystemRoot%\explorer.exe ""%1""", RegistryValueKind.ExpandString);
                        if(strOverwriteDelegateExecute != null) { // Workaround for when QTTab is opened not as the default view
                            rkCommand.SetValue("DelegateExecute", strOverwriteDelegateExecute, RegistryValueKind.String);
                        }
                    }
                }
            }
            catch (Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
        }

        /// <summary>
        /// Each array is stored as one semicolon-joined string under the volatile ShellExt key,
        /// where LoadStringResources reads it back.
        /// </summary>
        public static void SaveStringResources() {
            using(RegistryKey rk = RegistryUtil.CreateUserRoot(@"Volatile\ShellExt")) {
                rk.SetValue("DynamicVerbs", String.Join(";", StringResources.Global.ShellContextMenu), RegistryValueKind.String);
                rk.SetValue("Dialogs",      String.Join(";", StringResources.Dialogs.CopyMove       ), RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Returns the menu strings when fMenuText is true, otherwise the copy/move dialog strings,
        /// starting from the built-in resource lists. If the volatile key holds a non-empty value,
        /// its semicolon-split parts are reconciled with the built-in list by
        /// Config.EnsureArrayLength; an absent key, an absent value or an empty string leaves the
        /// built-in list. For example, a stored "A;B" splits into two entries before that call.
        /// </summary>
        public static String[] LoadStringResources(Boolean fMenuText = true) {
            String[] rscs = fMenuText ? Resources_String.ShellContextMenu.Split(';') : Resources_String.DialogCopyMove.Split(';');

            using(RegistryKey rk = RegistryUtil.OpenUserRoot(@"Volatile\ShellExt", false, false)) {
                if(rk != null) {
                    String rscValues = rk.GetValue(fMenuText ? "DynamicVerbs" : "Dialogs") as String;
                    if(!String.IsNullOrEmpty(rscValues)) {
                        return Config.EnsureArrayLength(rscValues.Split(';'), rscs, true);
                    }
                }
            }
            return rscs;
        }




        /// <summary>
        /// Maps the site window's class name to the VerbSource that StaticVerbInvocation uses to
        /// route a verb. An ExplorerBrowserControl counts as ExtraView only when the window found
        /// through GWL.HWNDPARENT has the text QTTabExplorerBrowserContainer; that control anywhere
        /// else, and any unlisted class, yield VerbSource.NA.
        /// </summary>
        public static VerbSource MakeSourceFromClassName(IntPtr hwndSite) {
            VerbSource source = VerbSource.NA;
            // Even if site is IExplorerBrowser, hosting explorer windows are not necessbily allocated as separate threads.
            String className = PInvoke.GetClassName(hwndSite);
            switch(className) {
                case "ShellTabWindowClass":
                    return VerbSource.DefaultView;
                case "ExplorerBrowserControl":
                    if(PInvoke.GetWindowText(PInvoke.GetWindowLongPtr(hwndSite, GWL.HWNDPARENT)) == "QTTabExplorerBrowserContainer") {
                        return VerbSource.ExtraView;
                    }
                    break;
                case "Progman":
                    return VerbSource.Desktop;
                case "SysTreeView32":
                    return VerbSource.Tree;
                case "#32769":              // Start Menu and right pane of Explorer
                    return VerbSource.StartMenu;
            }
            return source;
        }

        public static void BroadCastShellFileOpened() {
        }

        /// <summary>
        /// Initializes the string resources at most once; later calls do nothing while
        /// StringResources reports itself initialized.
        /// </summary>
        public static void InitializeStringResource() {
            if(!StringResources.Initialized) {
                StringResources.Initialize();
            }
        }

        /// <summary>
        /// Writes a marker text file into the user's Startup folder and records its path in the
        /// user root's DesktopToolEnabler value. Both steps run only when the file does not exist
        /// yet, so an existing file also skips the registry write. Any failure is swallowed.
        /// </summary>
        public static void InstallDesktopToolEnabler() {
            try {
                String strTxtPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\EvbeTec Desktop Extension StartUp.QTTabGroup";
                if(!System.IO.File.Exists(strTxtPath)) {
                    // FileShare.Read lets other readers open the file while it is being written.
                    using(var fs = new System.IO.FileStream(strTxtPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read)) {
                        using(var sw = new System.IO.StreamWriter(fs, System.Text.Encoding.UTF8)) {
                            sw.WriteLine("**EvbeTec Desktop Extension StartUp**");
                            sw.WriteLine();
                            sw.Write("This file is for loading dlls at Shell start up, required to extend Desktop.");
                        }
                    }
                    using(RegistryKey rk = RegistryUtil.OpenUserRoot(true)) {
                        rk.SetValue("DesktopToolEnabler", strTxtPath, RegistryValueKind.String);
                    }
                }
            }
            catch { }
        }
    }
}
