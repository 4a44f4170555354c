/*
 * Implements a shell extension object for group files that Windows Explorer loads to open them,
 * draw their icons and show their tooltips; it also has helpers the rest of the program calls to
 * create and read those files. A group file is UTF-8 text with one group name per line, and each
 * name keys a per-user registry subkey that stores the group's items as ID-list byte arrays.
 * Explorer first calls Load with the file path, which is kept in pathCurrent, then calls Extract
 * or GetInfoTip, which reread the file through ReadGroupFiles. Opening runs through the open
 * verb's DropTarget: OleDrop receives the selected files and passes their paths to OpenGroupFiles.
 * SetSite runs before the drop and decides which kind of window made the request, and OleDrop uses
 * that to choose the target view.
 */
namespace PritaNix {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using PritaNix.Interop;
    using ComTypes = System.Runtime.InteropServices.ComTypes;
    using Microsoft.Win32;
    using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
    using System.Text;

    /// <summary>
    /// COM class registered under its fixed GUID; Register maps the group-file extension to a
    /// ProgID whose open DropTarget, IconHandler, DropHandler and one more shellex handler all
    /// point back at this CLSID.
    /// </summary>
    [ComVisible(true), Guid("D2BF470E-ED1C-487F-A444-2BD8835EB6CE")]
    public sealed class QGroupOpener : _IDropTarget, ComTypes.IPersistFile, IExtractIcon, IQueryInfo, IObjectWithSite {
        /// <summary>
        /// Matched case-insensitively, so ".qttabgroup" files count as group files too.
        /// </summary>
        public const string EXT_QTG = ".QTTabGroup";
        private const string PRODUCTNAME = "EvbeTec";
        /// <summary>
        /// Static, so the most recently constructed instance decides it for every static helper; it
        /// stays true until a constructor runs in a non-Explorer process.
        /// </summary>
        private static bool fExplorer = true;
        /// <summary>
        /// Set only by IPersistFile.Load; empty or null until the shell loads a file into this
        /// instance.
        /// </summary>
        private string pathCurrent;
        private object site;
        /// <summary>
        /// Window of the site, filled by SetSite; OleDrop sends it a registered message when the
        /// site is an extra view.
        /// </summary>
        private IntPtr hwndSite;
        /// <summary>
        /// A line equal to this marker, when read inside Explorer, makes ReadGroupFiles discard
        /// everything and return an empty list.
        /// </summary>
        internal const string STARTUP_DESKTOPEXTENSION = "**EvbeTec Desktop Extension StartUp**";
        /// <summary>
        /// Built from a ';'-separated resource string; indexes 0 to 2 are fallbacks for
        /// readLocalizedStrings and index 0 also names the ProgID.
        /// </summary>
        private static string[] resStrs = Resources_String.GroupOpener.Split(new char[] { ';' });

        /// <summary>
        /// Records whether the host process is Explorer and, if so, runs the shared initializer;
        /// any failure is swallowed so construction never throws to COM.
        /// </summary>
        public QGroupOpener() {
            try {
                string processName = string.Empty;
                using (Process current = Process.GetCurrentProcess()) {
                    processName = current.ProcessName;
                }
                // Compares the process name without extension, so "explorer" matches explorer.exe
                // in any case.
                fExplorer = string.Equals(processName, "explorer", StringComparison.OrdinalIgnoreCase);
                if(fExplorer) {
                    Initializer.DoIt();
                }
            }
            catch { }
        }

        private static bool IsExtensionStartUp(string line) {
            return fExplorer && string.Equals(line, STARTUP_DESKTOPEXTENSION);
        }

        /// <summary>
        /// Ctrl held (unless IgnoreModKeys is set) or the Window option forces a new Explorer
        /// window through Perform. Otherwise the list goes to ExplorerOpener.Delegate first, and
        /// Perform runs only if Delegate returns false. Because of short-circuit evaluation,
        /// Delegate is not called at all when a new window is forced.
        /// </summary>
        internal static void OpenGroupFiles(IList<string> groupFilePaths, IntPtr hwndOwner, TargetView targetView = TargetView.None, BarCommandOptions opt = 0) {
            List<string> list = ReadGroupFiles(groupFilePaths.ToArray(), false, hwndOwner);
            if(list.Count > 0) {
                if(
                    (
                    (
                    !opt.HasFlag(BarCommandOptions.IgnoreModKeys)
                    && (Control.ModifierKeys == Keys.Control)
                    )
                    || opt.HasFlag(BarCommandOptions.Window)
                    ) || !ExplorerOpener.Delegate(list, Point.Empty, out var _, targetView, opt)
                    ) {
                    ExplorerOpener.Perform(list, TargetView.None, 0, 0);
                }
            }
        }

        /// <summary>
        /// Collects every line of 1 to 128 characters from each path with the group extension, in
        /// file order and keeping duplicates; other paths are skipped. Read errors skip that file
        /// only. When fSilent is false, files with no usable line are gathered and, inside
        /// Explorer, reported in one error dialog owned by hwndOwner.
        /// </summary>
        internal static List<string> ReadGroupFiles(string[] groupFilePaths, bool fSilent, IntPtr hwndOwner) {
            List<string> list = new List<string>();
            List<string> items = new List<string>();
            foreach(string str in groupFilePaths) {
                try {
                    if(string.Equals(PathString.GetExtension(str), EXT_QTG, StringComparison.OrdinalIgnoreCase)) {
                        // FileShare.Read lets other readers keep the file open while the read is
                        // in progress.
                        using(FileStream stream = new FileStream(str, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                            using(StreamReader reader = new StreamReader(stream, Encoding.UTF8)) {
                                string line;
                                int i = 0;
                                while((line = reader.ReadLine()) != null) {
                                    // Returns at once, dropping names already read from earlier
                                    // files as well as this one.
                                    if(IsExtensionStartUp(line)) {
                                        return new List<string>();
                                    }
                                    // Empty lines and lines over 128 characters are ignored and do
                                    // not count toward i.
                                    if((line.Length > 0) && (line.Length <= 128)) {
                                        i++;
                                        list.Add(line);
                                    }
                                }
                                if(!fSilent && (i == 0)) {
                                    items.Add(str);
                                }
                            }
                        }
                    }
                }
                catch { }
            }
            if(fExplorer && (items.Count > 0)) {
                string names = string.Empty;
                foreach(string path in items) {
                    // Each empty file becomes a tab-indented name on its own line; for example,
                    // a.QTTabGroup and b.QTTabGroup give "\ta.QTTabGroup\n\tb.QTTabGroup\n".
                    names = names + "\t" + PathString.GetFileName(path) + "\n";
                }
                // The string resources are initialized before StringResources is read for the
                // dialog text.
                ShellExtHelper.InitializeStringResource();
                ErrorDialog.Show(ErrorKind.EmptyGroupFile, hwndOwner, StringResources.Dialogs.Error[7] + "\n\n" + names, PRODUCTNAME, null);
            }
            return list;
        }

        /// <summary>
        /// Replaces hicon with a copy that has a group badge drawn in its lower-left corner, on
        /// both the color and the mask bitmaps. The badge size follows nIconSize: up to 32 gives a
        /// 10-pixel badge, up to 72 a 16-pixel one, and anything larger a quarter-size one. Sizes
        /// under 10 get no badge, but the icon is still rebuilt. A null handle or a failed
        /// GetIconInfo leaves hicon untouched.
        /// </summary>
        internal static void DrawIconOverlay(ref IntPtr hicon, int nIconSize) {
            ICONINFO icon;
            if((hicon != IntPtr.Zero) && PInvoke.GetIconInfo(hicon, out icon)) {
                if(icon.hbmColor != IntPtr.Zero) {
                    // A memory DC compatible with the screen lets GDI+ draw straight into the
                    // icon's own bitmap once it is selected.
                    IntPtr hdc = PInvoke.CreateCompatibleDC(IntPtr.Zero);
                    IntPtr hbmOld = PInvoke.SelectObject(hdc, icon.hbmColor);
                    using(ResourceCache<BmpCacheKey, Bitmap> cache = new ResourceCache<BmpCacheKey, Bitmap>(KeyResourceConverters.ToBitmap, true)) {
                        using(Graphics graphics = Graphics.FromHdc(hdc)) {
                            // Example: nIconSize 32 draws the 10-pixel badge at (0,22); 48 draws
                            // the 16-pixel badge at (0,32); 256 draws the 64-pixel source scaled
                            // to 64x64 at (0,192).
                            if(nIconSize >= 10) {
                                if(nIconSize <= 32) {
                                    graphics.DrawImage(cache[BmpCacheKey.Qtg10], 0, nIconSize - 10, 10, 10);
                                }
                                else if(nIconSize <= 72) {
                                    graphics.DrawImage(cache[BmpCacheKey.Qtg16], 0, nIconSize - 0x10, 0x10, 0x10);
                                }
                                else {
                                    graphics.DrawImage(cache[BmpCacheKey.Qtg64], 0, (nIconSize * 3) / 4, nIconSize / 4, nIconSize / 4);
                                }
                            }
                        }
                        // The mask bitmap gets the same badge so that the pixels it covers also
                        // change in the mask.
                        if(icon.hbmMask != IntPtr.Zero) {
                            PInvoke.SelectObject(hdc, icon.hbmMask);
                            using(Graphics graphics2 = Graphics.FromHdc(hdc)) {
                                if(nIconSize >= 10) {
                                    if(nIconSize <= 32) {
                                        graphics2.DrawImage(cache[BmpCacheKey.Qtg10], 0, nIconSize - 10, 10, 10);
                                    }
                                    else if(nIconSize <= 72) {
                                        graphics2.DrawImage(cache[BmpCacheKey.Qtg16], 0, nIconSize - 0x10, 0x10, 0x10);
                                    }
                                    else {
                                        graphics2.DrawImage(cache[BmpCacheKey.Qtg64], 0, (nIconSize * 3) / 4, nIconSize / 4, nIconSize / 4);
                                    }
                                }
                            }
                        }
                    }
                    // The old bitmap is selected back before the DC is deleted, so neither icon
                    // bitmap is still selected into a DC when CreateIconIndirect reads it.
                    PInvoke.SelectObject(hdc, hbmOld);
                    PInvoke.DeleteDC(hdc);
                    PInvoke.DestroyIcon(hicon);
                    // CreateIconIndirect copies the bitmaps, which is why both bitmaps from
                    // GetIconInfo can be deleted right after.
                    hicon = PInvoke.CreateIconIndirect(ref icon);
                }
                // GetIconInfo hands ownership of both bitmaps to the caller, so they are deleted
                // even when no color bitmap was present.
                PInvoke.DeleteObject(icon.hbmColor);
                PInvoke.DeleteObject(icon.hbmMask);
            }
        }

        /// <summary>
        /// Reads the byte-array value named "0" under the group's registry subkey; a missing key, a
        /// non-binary value, or one of 0 or 1 bytes counts as not found.
        /// </summary>
        private static bool TryGetGroupFirstIDL(string key, out byte[] idl) {
            idl = null;
            using(RegistryKey key2 = Registry.CurrentUser.OpenSubKey(@"Software\Zenrabex\EvbeTec\Groups\" + key)) {
                if(key2 != null) {
                    idl = key2.GetValue("0") as byte[];
                    if((idl != null) && (idl.Length > 1)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Succeeds only when the group's registry subkey exists and GroupItemInfo parses at least
        /// one item from it.
        /// </summary>
        private static bool TryGetGroupItemInfo(string key, out GroupItemInfo gi) {
            gi = null;
            using(RegistryKey key2 = Registry.CurrentUser.OpenSubKey(@"Software\Zenrabex\EvbeTec\Groups\" + key)) {
                if(key2 != null) {
                    gi = GroupItemInfo.FromRegistryKey(key2, key);
                    if(gi.Items.Count > 0) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Asks where to save a group file named after groupName. OverwritePrompt is off because
        /// sfd_FileOk asks its own three-way question and leaves its choice in the dialog's Tag.
        /// Tag true (Yes) appends the name unless the file already lists it, and a missing or false
        /// Tag (No, or a new file) creates or truncates the file. I/O errors are swallowed.
        /// </summary>
        internal static void CreateGroupFile(string groupName, IWin32Window window) {
            if(!string.IsNullOrEmpty(groupName)) {
                using(SaveFileDialog dialog = new SaveFileDialog()) {
                    dialog.Filter = StringResources.Global.GroupOpener[0] + " (*.QTTabGroup)|*.QTTabGroup";
                    dialog.Title = StringResources.Global.GroupOpener[3] + " - " + groupName;
                    // The suggested file name is the sanitized group name plus the extension, e.g.
                    // "Work" gives "Work.QTTabGroup".
                    dialog.FileName = PathString.SanitizePathString(groupName) + EXT_QTG;
                    dialog.OverwritePrompt = false;
                    dialog.FileOk += new CancelEventHandler(sfd_FileOk);
                    if(DialogResult.OK == dialog.ShowDialog(window)) {
                        try {
                            bool tag = (dialog.Tag != null) && (dialog.Tag is bool) && ((bool)dialog.Tag);
                            // The file is read silently so that an existing but empty file raises
                            // no dialog during this duplicate check.
                            if(tag && ReadGroupFiles(new string[] { dialog.FileName }, true, IntPtr.Zero).Contains(groupName)) {
                                return;
                            }
                            // On append the group name is added after the names already stored in
                            // the file.
                            using(FileStream stream = new FileStream(dialog.FileName, tag ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Read)) {
                                using(StreamWriter writer = new StreamWriter(stream, Encoding.UTF8)) {
                                    writer.WriteLine(groupName);
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the user confirms a path. For an existing file it asks Yes/No/Cancel: Yes
        /// stores true in Tag (append), No stores false (overwrite), and Cancel keeps the dialog
        /// open. For a new file Tag stays unset.
        /// </summary>
        private static void sfd_FileOk(object sender, CancelEventArgs e) {
            SaveFileDialog dialog = (SaveFileDialog)sender;
            string fileName = dialog.FileName;
            if(File.Exists(fileName)) {
                DialogResult result = MessageBox.Show(string.Format(StringResources.Dialogs.Group[9], PathString.GetFileName(fileName)), dialog.Title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                dialog.Tag = result == DialogResult.Yes;
                e.Cancel = result == DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Copies three localized strings into a per-user volatile registry key, where
        /// readLocalizedStrings reads them back.
        /// </summary>
        internal static void InitializeUser() {
            using(RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Zenrabex\EvbeTec\Volatile\GroupOpener")) {
                if(key != null) {
                    key.SetValue(string.Empty, StringResources.EnsureSafeLength(StringResources.Global.GroupOpener[0]));
                    key.SetValue("localized1", StringResources.EnsureSafeLength(StringResources.Global.GroupOpener[1]));
                    key.SetValue("localized2", StringResources.EnsureSafeLength(StringResources.Global.GroupOpener[2]));
                }
            }
        }

        /// <summary>
        /// Returns three display strings, taken from the volatile key when it exists and falling
        /// back per value to the resStrs entries.
        /// </summary>
        private static string[] readLocalizedStrings() {
            string[] strArray = new string[] { resStrs[0], resStrs[1], resStrs[2] };
            using(RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Zenrabex\EvbeTec\Volatile\GroupOpener")) {
                if(key != null) {
                    strArray[0] = RegistryUtil.GetValueSafe<string>(key, string.Empty, resStrs[0]);
                    strArray[1] = RegistryUtil.GetValueSafe<string>(key, "localized1", resStrs[1]);
                    strArray[2] = RegistryUtil.GetValueSafe<string>(key, "localized2", resStrs[2]);
                }
            }
            return strArray;
        }

        /// <summary>
        /// Builds the full tooltip: string 0, string 1, then each group name indented by 8 spaces.
        /// When fAllowSlow is set, the display name of each stored item follows, indented by 16
        /// spaces. The trailing CRLF is trimmed, so groups A and B without fAllowSlow end in "
        /// A\r\n        B".
        /// </summary>
        private static string makeInfoTipStr(IEnumerable<string> groupNames, bool fAllowSlow) {
            string str = string.Empty;
            foreach(string groupName in groupNames) {
                str = str + "        " + groupName + "\r\n";
                GroupItemInfo info;
                if(fAllowSlow && TryGetGroupItemInfo(groupName, out info) && (info.Items != null)) {
                    foreach(byte[] buffer in info.Items) {
                        // Each stored ID list is wrapped in a ShellItem only long enough to read
                        // its display name, and disposed right after.
                        using(ShellItem item = new ShellItem(buffer, false)) {
                            str = str + "                " + item.DisplayName + "\r\n";
                        }
                    }
                }
            }
            string[] strArray = readLocalizedStrings();
            return (strArray[0] + "\r\n" + strArray[1] + "\r\n" + str.TrimEnd(new char[] { '\r', '\n' }));
        }

        /// <summary>
        /// Joins the names with ", " (A and B give "A, B"); for an empty list it returns localized
        /// string 2.
        /// </summary>
        private static string makeInfoTipStrSingleLine(IList<string> groupNames) {
            string str = string.Empty;
            if(groupNames.Count > 0) {
                foreach(string groupName in groupNames) {
                    str = str + groupName + ", ";
                }
                // Trims the final ", " only; TrimEnd would also strip commas or spaces at the end
                // of the last name.
                str = str.TrimEnd(new char[] { ',', ' ' });
            }
            else {
                str = readLocalizedStrings()[2];
            }
            return str;
        }

        internal static bool IsGroupFile(string path) {
            return (!string.IsNullOrEmpty(path) && string.Equals(PathString.GetExtension(path), EXT_QTG, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// True only when the GroupFileEnabled setting equals 3.
        /// </summary>
        internal static bool ExpandsToRoot {
            get {
                return (Config.Get(Scts.GroupFileEnabled) == 3);
            }
        }

        /// <summary>
        /// Kind of window hosting the request, decided in SetSite and read by OleDrop.
        /// </summary>
        private VerbSource Source { get; set; }

        /// <summary>
        /// A null site releases and clears any held site. Any other value is stored, and its window
        /// handle is used to classify the source from the window's class name. A source other than
        /// Desktop is downgraded to NA when the host executable is not the Explorer path. Always
        /// returns 0, and exceptions are swallowed.
        /// </summary>
        public int SetSite(object pUnkSite) {
            try {
                if((site != null) && (pUnkSite == null)) {
                    QMarshal.ReleaseComObject(site);
                    site = null;
                }
                else {
                    this.site = pUnkSite;
                    IOleWindow site = this.site as IOleWindow;
                    if(site != null) {
                        site.GetWindow(out this.hwndSite);
                        if(IntPtr.Zero != this.hwndSite) {
                            this.Source = ShellExtHelper.MakeSourceFromClassName(this.hwndSite);
                            if(this.Source != VerbSource.Desktop) {
                                using(Process current = Process.GetCurrentProcess()) {
                                    if(!string.Equals(current.MainModule.FileName, QEnvironment.ExplorerPath, StringComparison.OrdinalIgnoreCase)) {
                                        this.Source = VerbSource.NA;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception) { }
            return 0;
        }

        /// <summary>
        /// Returns the site's IUnknown whatever riid is asked for; without a site it returns E_FAIL
        /// and a null pointer.
        /// </summary>
        public int GetSite(Guid riid, out IntPtr ppvSite) {
            if(site != null) {
                ppvSite = Marshal.GetIUnknownForObject(site);
                return 0;
            }
            ppvSite = IntPtr.Zero;
            return unchecked((int)0x80004005);
        }

        /// <summary>
        /// Once a file has been loaded through IPersistFile, the effect is set to None so nothing
        /// can be dropped onto the group file.
        /// </summary>
        public int OleDragEnter(ComTypes.IDataObject pDataObj, int grfKeyState, POINT pt, ref DragDropEffects pdwEffect) {
            if(!string.IsNullOrEmpty(pathCurrent)) {
                pdwEffect = DragDropEffects.None;
            }
            return 0;
        }

        public int OleDragOver(int grfKeyState, POINT pt, ref DragDropEffects pdwEffect) {
            return 0;
        }

        public int OleDragLeave() {
            return 0;
        }

        /// <summary>
        /// Turns each dropped item into a display name through the desktop folder, picks a target
        /// view from the source, and opens the group files. PIDLs are freed, the folder is released
        /// and the data object is finally released on every path. Errors are swallowed and 0 is
        /// always returned.
        /// </summary>
        public int OleDrop(ComTypes.IDataObject pDataObj, int grfKeyState, POINT pt, ref DragDropEffects pdwEffect) {
            try {
                List<IntPtr> pidls = pDataObj.ExtractToPidl();
                if(pidls != null && pidls.Count > 0) {
                    try {
                        IShellFolder ppv = null;
                        try {
                            if(PInvoke.SHGetDesktopFolder(out ppv) == 0) {
                                List<string> paths = new List<string>();
                                foreach(IntPtr ptr in pidls) {
                                    string displayName = ShellMethods.GetDisplayName(ppv, ptr, false);
                                    // Items whose display name comes back empty are skipped
                                    // instead of being passed as empty paths.
                                    if(displayName.Length > 0) {
                                        paths.Add(displayName);
                                    }
                                }
                                TargetView none = TargetView.Default;
                                BarCommandOptions options = 0;
                                if(this.Source == VerbSource.Desktop) {
                                    // Config is loaded before the capture settings are read,
                                    // because a Desktop drop may arrive before anything else has
                                    // initialized it.
                                    Config.Initialize(false);
                                    if(Config.Bool(Scts.CaptureWindow)) {
                                        // CapturingView 0 keeps Default, 1 selects Second, and any
                                        // other value selects Third; with CaptureWindow off the
                                        // view stays Default.
                                        switch(Config.Get(Scts.CapturingView)) {
                                            case 0: {
                                                    break;
                                                }
                                            case 1: {
                                                    none = TargetView.Second;
                                                    break;
                                                }
                                            default: {
                                                    none = TargetView.Third;
                                                    break;
                                                }
                                        }
                                    }
                                }
                                else if(this.Source == VerbSource.ExtraView) {
                                    // The extra-view window answers the registered message with
                                    // its own view number, and the open runs with the Async
                                    // option.
                                    none = (TargetView)((int)PInvoke.SendMessage(hwndSite, RegisteredMessage.AreYouExtraView, IntPtr.Zero, IntPtr.Zero));
                                    options = BarCommandOptions.Async;
                                }
                                OpenGroupFiles(paths, IntPtr.Zero, none, options);
                            }
                        }
                        finally {
                            if(ppv != null) {
                                Marshal.ReleaseComObject(ppv);
                            }
                        }
                    }
                    finally {
                        pidls.FreePidls();
                    }
                }
            }
            catch(Exception) {
            }
            finally {
                QMarshal.FinalReleaseComObject(pDataObj);
            }
            return 0;
        }

        public void GetClassID(out Guid pClassID) {
            pClassID = typeof(QGroupOpener).GUID;
        }

        /// <summary>
        /// Returns whatever Load stored, or null before any Load.
        /// </summary>
        public void GetCurFile(out string ppszFileName) {
            ppszFileName = this.pathCurrent;
        }

        /// <summary>
        /// Returns 1 (S_FALSE), so the object always reports that it has no unsaved changes.
        /// </summary>
        public int IsDirty() {
            return 1;
        }

        /// <summary>
        /// Only stores the path; the file is read lazily by Extract and GetInfoTip, and dwMode is
        /// ignored.
        /// </summary>
        public void Load(string pszFileName, int dwMode) {
            this.pathCurrent = pszFileName;
        }

        public void Save(string pszFileName, bool fRemember) {
        }

        public void SaveCompleted(string pszFileName) {
        }

        /// <summary>
        /// Leaves pszIconFile empty and sets the don't-cache and not-a-file-name flags, so the
        /// shell calls Extract each time instead of caching an icon location.
        /// </summary>
        public int GetIconLocation(int uFlags, StringBuilder pszIconFile, int cchMax, out int piIndex, out int pwFlags) {
            piIndex = 0;
            pwFlags = (int)(GetIconLocationFlags.GIL_DONTCACHE | GetIconLocationFlags.GIL_NOTFILENAME);
            return 0;
        }

        /// <summary>
        /// Uses the icon of the first item of the first group listed in the file, with the group
        /// badge drawn over it. The file's first name selects the registry group, its "0" ID list
        /// is bound to its parent folder, and the item's own IExtractIcon supplies the icons. Any
        /// failure returns E_FAIL with both handles null.
        /// </summary>
        public int Extract(string pszFile, int nIconIndex, out IntPtr phiconLarge, out IntPtr phiconSmall, uint nIconSize) {
            try {
                if(!string.IsNullOrEmpty(this.pathCurrent)) {
                    List<string> list = ReadGroupFiles(new string[] { this.pathCurrent }, true, IntPtr.Zero);
                    byte[] buffer;
                    if((list.Count > 0) && TryGetGroupFirstIDL(list[0], out buffer)) {
                        using(ShellItem item = new ShellItem(buffer, true)) {
                            if(item.Available) {
                                IShellFolder ppshf = null;
                                IExtractIcon icon = null;
                                try {
                                    IntPtr ptr;
                                    if(ShellMethods.TryBindToParent(item, out ppshf, out ptr)) {
                                        uint num = 0;
                                        // Asks the parent folder for the item's IExtractIcon by
                                        // passing the single child PIDL as a one-element array.
                                        if(ppshf.GetUIObjectOf(IntPtr.Zero, 1, ptr.AsArray<IntPtr>(), COMGUIDS.IID_IExtractIcon, ref num, out object obj2) == 0) {
                                            icon = obj2 as IExtractIcon;
                                            if(icon != null) {
                                                StringBuilder pszIconFile = new StringBuilder(260);
                                                icon.GetIconLocation(2, pszIconFile, pszIconFile.Capacity, out int num2, out int num3);
                                                int hr = icon.Extract(pszIconFile.ToString(), num2, out phiconLarge, out phiconSmall, nIconSize);
                                                if(MCR.SUCCEEDED(hr)) {
                                                    // nIconSize carries the large size in the low word
                                                    // and the small size in the high word; 0x00100020
                                                    // gives a 32-pixel large icon and a 16-pixel small
                                                    // one.
                                                    DrawIconOverlay(ref phiconLarge, (int)(nIconSize & 0xffff));
                                                    DrawIconOverlay(ref phiconSmall, (int)((nIconSize >> 0x10) & 0xffff));
                                                }
                                                // The inner Extract's HRESULT is returned as is, so
                                                // a failure there skips the badge and is reported
                                                // without falling through to E_FAIL.
                                                return hr;
                                            }
                                        }
                                    }
                                }
                                finally {
                                    if(ppshf != null) {
                                        Marshal.ReleaseComObject(ppshf);
                                    }
                                    // The handler is released only when it is a runtime-callable
                                    // wrapper, since ReleaseComObject throws for a managed object.
                                    if((icon != null) && Marshal.IsComObject(icon)) {
                                        Marshal.ReleaseComObject(icon);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception) { }
            phiconLarge = phiconSmall = IntPtr.Zero;
            return unchecked((int)0x80004005);
        }

        /// <summary>
        /// Returns E_FAIL with no tip before any Load. Flag bit 1 returns just the file name, and
        /// bit 0x10 returns the single-line list of group names. Otherwise it returns the full
        /// multi-line tip, which adds each group's items while Shift alone is held. Exceptions
        /// still return 0 with whatever tip was set so far.
        /// </summary>
        public int GetInfoTip(int dwFlags, out string ppwszTip) {
            ppwszTip = null;
            try {
                if(string.IsNullOrEmpty(this.pathCurrent)) {
                    return unchecked((int)0x80004005);
                }
                if((dwFlags & 1) == 1) {
                    ppwszTip = PathString.GetFileName(this.pathCurrent);
                    return 0;
                }
                List<string> list = ReadGroupFiles(new string[] { this.pathCurrent }, true, IntPtr.Zero);
                if((dwFlags & 0x10) == 0x10) {
                    ppwszTip = makeInfoTipStrSingleLine(list);
                    return 0;
                }
                if(list.Count > 0) {
                    bool shift = Control.ModifierKeys == Keys.Shift;
                    ppwszTip = makeInfoTipStr(list, shift);
                }
                else {
                    // A file that lists no groups shows localized string 0 followed by string 2.
                    string[] strArray = readLocalizedStrings();
                    ppwszTip = strArray[0] + "\r\n" + strArray[2];
                }
            }
            catch(Exception) { }
            return 0;
        }

        /// <summary>
        /// Returns E_NOTIMPL with the flags zeroed.
        /// </summary>
        public int GetInfoFlags(out int pdwFlags) {
            pdwFlags = 0;
            return unchecked((int)0x80004001);
        }

        /// <summary>
        /// Runs at COM registration and writes the CLSID, the extension's ProgID and perceived
        /// type, and the ProgID's verb and handler keys, all pointing back at this class's GUID.
        /// </summary>
        [ComRegisterFunction]
        private static void Register(Type t) {
            string str = t.GUID.ToString("B");
            using(RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + str)) {
                key.SetValue(null, "QGroupOpener");
                key.SetValue("HelpText", "QGroupOpener");
            }
            using(RegistryKey key2 = Registry.ClassesRoot.CreateSubKey(EXT_QTG)) {
                if(key2 != null) {
                    key2.SetValue(string.Empty, "PritaNix.QGroupOpener");
                    key2.SetValue("PerceivedType", "text");
                }
            }
            using(RegistryKey key3 = Registry.ClassesRoot.CreateSubKey(@"PritaNix.QGroupOpener")) {
                key3.SetValue(string.Empty, resStrs[0]);
                // With NoOpen and NeverShowExt present, the shell hides the extension, and opening
                // goes through the DropTarget key written just below.
                key3.SetValue("NeverShowExt", string.Empty);
                key3.SetValue("NoOpen", string.Empty);
                key3.SetValue("TileInfo", "prop:System.ItemType;System.DateModified");
                key3.SetValue("EditFlags", "0x00100009");
                using(RegistryKey key4 = key3.CreateSubKey(@"shell\open\DropTarget")) {
                    key4.SetValue("CLSID", str);
                }
                using(RegistryKey key5 = key3.CreateSubKey(@"shellex")) {
                    using(RegistryKey key6 = key5.CreateSubKey(@"IconHandler")) {
                        key6.SetValue(string.Empty, str);
                    }
                    using(RegistryKey key7 = key5.CreateSubKey(@"{00021500-0000-0000-C000-000000000046}")) {
                        key7.SetValue(string.Empty, str);
                    }
                    using(RegistryKey key8 = key5.CreateSubKey(@"DropHandler")) {
                        key8.SetValue(string.Empty, str);
                    }
                }
            }
        }

        /// <summary>
        /// Each registry tree is deleted in its own try block, so one failure does not stop the
        /// others. Last, for every user the helper enumerates, it deletes the file named by that
        /// user's DesktopToolEnabler value when one is set.
        /// </summary>
        [ComUnregisterFunction]
        private static void Unregister(Type t) {
            string keyName = t.GUID.ToString("B");
            try {
                using(RegistryKey key = Registry.ClassesRoot.OpenSubKey("CLSID", true)) {
                    key.DeleteSubKeyTree(keyName, false);
                }
            }
            catch { }
            try {
                Registry.ClassesRoot.DeleteSubKeyTree(EXT_QTG, false);
            }
            catch { }
            try {
                Registry.ClassesRoot.DeleteSubKeyTree(@"PritaNix.QGroupOpener", false);
            }
            catch { }
            try {
                RegistryUtil.ForEachUsers(rk => {
                    var path = RegistryUtil.GetValueSafe<string>(rk, "DesktopToolEnabler", null);
                    if(!string.IsNullOrEmpty(path)) {
                        File.Delete(path);
                    }
                }, false);
            }
            catch { }
        }
    }

    /// <summary>
    /// COM-visible class whose registration does nothing and whose unregistration removes the shell
    /// handlers installed elsewhere.
    /// </summary>
    [ComVisible(true)]
    public class ShellExtensionManager {
        [ComRegisterFunction]
        private static void Register(Type t) {
        }

        /// <summary>
        /// Removes the item and background context menu handlers, the static folder verbs and the
        /// AutoPlay handler in that order; the first exception stops the rest and is swallowed.
        /// </summary>
        [ComUnregisterFunction]
        private static void Unregister(Type t) {
            try {
                ShellExtHelper.InstallItemContextMenuHandler(false);
                ShellExtHelper.InstallBackgroundContextMenuHandler(false, true);
                ShellExtHelper.InstallFolderStaticVerbs(false);
                ShellExtHelper.DeleteAutoPlayHandler();
            }
            catch(Exception) { }
        }
    }
}
