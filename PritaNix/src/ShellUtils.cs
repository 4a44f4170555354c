/*
 * Reads and writes the desktop's icon layout, turns file names, shell item IDs and property names
 * into shell objects, and wraps clipboard pasting and enumeration of shell folders. The
 * desktop-layout path runs getDekstopShellBrowser, then the active view's IFolderView2, then
 * getItemPositions and SerializeIconPositions to save, or DeserializeIconPositions and two
 * SelectAndPositionItems calls to restore. TryGetPropertyKey shares two static, case-insensitive
 * caches of property keys that fill as names are resolved. Most methods take COM references and
 * release them in finally blocks, and ID-list pointers are cloned or freed by whichever method
 * created them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using PritaNix.Interop;
using SHDocVw;
using static PritaNix.Interop.MCR;
using static PritaNix.Interop.PInvoke;
using static PritaNix.Interop.ShellMethods;

namespace PritaNix {
    internal static class ShellUtils {
        /// <summary>
        /// Returns the ID lists of the named items that can be parsed inside one folder. The folder
        /// comes from idlFolder when it is given, or else from the shell browser's active view.
        /// Names that fail to parse are dropped, so the result can be shorter than lstItems, and it
        /// is empty when no folder can be obtained.
        /// </summary>
        public static List<byte[]> ParseSelectionData(List<string> lstItems, byte[] idlFolder, IShellBrowser shellBrowser) {
            var lstIDLs = new List<byte[]>();
            IShellFolder folderSF = null;
            IShellView activeSV = null;
            try {
                if(idlFolder != null) {
                    using(var si = new ShellItem(idlFolder, false)) {
                        folderSF = si.ShellFolder;
                    }
                }
                else if(shellBrowser != null && shellBrowser.QueryActiveShellView(out activeSV) == MCR.S_OK && activeSV is IFolderView) {
                    ((IFolderView)activeSV).GetShellFolder(out folderSF);
                }
                if(folderSF != null) {
                    foreach(string itemStr in lstItems) {
                        var basePath = itemStr;
                        try {
                            // A rooted path is cut to its last part so that ParseDisplayName gets
                            // a name relative to the folder: "C:\Docs\a.txt" becomes "a.txt". A
                            // bare drive such as "C:\" is kept whole, because it has no file name
                            // to keep.
                            if(Path.IsPathRooted(basePath) && !PathString.IsDrive(basePath)) {
                                basePath = PathString.GetFileName(basePath);
                            }
                        }
                        catch {
                        }
                        // Only an exact S_OK counts as success; any other HRESULT drops the item
                        // without an error.
                        if(folderSF.ParseDisplayName(IntPtr.Zero, null, basePath, IntPtr.Zero, out IntPtr pidl, IntPtr.Zero) == HRESULT.S_OK) {
                            using(var si = new ShellItem(pidl, true)) {
                                if(!IsIDLNullOrEmpty(si.IDL)) {
                                    lstIDLs.Add(si.IDL);
                                }
                            }
                        }
                    }
                }
            }
            finally {
                // Both COM references are released here, whichever branch set them, including when
                // an exception leaves the loop.
                if(folderSF != null) {
                    Marshal.ReleaseComObject(folderSF);
                }
                if(activeSV != null) {
                    Marshal.ReleaseComObject(activeSV);
                }
            }
            return lstIDLs;
        }

        /// <summary>
        /// Pastes the clipboard into each target folder in order. When the clipboard's preferred
        /// effect is Move, it returns after the first target, since the moved items can only land
        /// in one place. With Copy, every target gets a paste. The hwnd argument is not used.
        /// </summary>
        public static void PasteInto(IEnumerable<IntPtr> pidls, IntPtr hwnd) {
            var bMove = DragDropEffects.Move == GetPreferredDropEffectFromClipboard();
            foreach(var pidl in pidls) {
                using(var si = new ShellItem(pidl, false)) {
                    si.PasteInto(OperationLogger.LogSite.Unknown);
                    if(bMove) {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same as the pointer overload, but the targets are ItemIDList values cast to byte arrays.
        /// A Move paste stops after the first target.
        /// </summary>
        public static void PasteInto(IEnumerable<ItemIDList> idls, IntPtr hwnd) {
            var bMove = DragDropEffects.Move == GetPreferredDropEffectFromClipboard();
            foreach(var idl in idls) {
                using(var si = new ShellItem((byte[])idl, false)) {
                    si.PasteInto(OperationLogger.LogSite.Unknown);
                    if(bMove) {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Shows a folder picker for Copy To or Move To and returns the chosen folder's PIDL, or
        /// IntPtr.Zero when the dialog is cancelled. fCopy selects between the copy and move
        /// strings. c is the number of items, and itemName is used only when c is 1 or less.
        /// </summary>
        public static IntPtr OpenCopyToDialog(string itemName, int c, bool fCopy, IntPtr hwndOwner) {
            using(var folderDialog = new FolderBrowserDialogEx()) {
                // Each title and caption is an indirect resource string paired with an English
                // fallback, and LoadIndirectString gets both.
                var SH_BROWSEFORFOLDER = fCopy ? "@shell32.dll,-30375" : "@shell32.dll,-30376";
                var TITLE_BROWSEFORFOLDER = fCopy ? "@shell32.dll,-30377" : "@shell32.dll,-30378";
                var titleFormatStr1 = fCopy ? "Select the place where you want to copy '%1', then click the Copy button." : "Select the place where you want to move '%1', then click the Move button.";
                var titleFormatStr2 = fCopy ? "Select the place where you want to copy these %1!d! items, then click the Copy button." : "Select the place where you want to move these %1!d! items, then click the Move button.";
                var SH_COPYTO = fCopy ? "@shell32.dll,-30379" : "@shell32.dll,-30380";
                var TITLE_COPYTO = fCopy ? "Copy Items" : "Move Items";

                folderDialog.ShowNewFolderButton = true;
                folderDialog.ShowEditBox = true;
                // The plural format puts the count in place of "%1!d!", so c = 3 gives "copy these
                // 3 items". The singular format puts itemName in place of "%1".
                if(c > 1) {
                    folderDialog.Title = StringResources.LoadIndirectString(TITLE_BROWSEFORFOLDER, titleFormatStr2, true).Replace("%1!d!", c.ToString());
                }
                else {
                    folderDialog.Title = StringResources.LoadIndirectString(SH_BROWSEFORFOLDER, titleFormatStr1, true).Replace("%1", itemName);
                }
                folderDialog.CaptionText = StringResources.LoadIndirectString(SH_COPYTO, TITLE_COPYTO, true);
                if(DialogResult.OK == folderDialog.ShowDialog(hwndOwner)) {
                    return folderDialog.PIDL;
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Resolves a property name to its PROPERTYKEY. It tries the cached canonical names, then
        /// the cached display names, then the property system by canonical name, and last the
        /// desktop's column headers. Blank input returns false with a zeroed key. Each successful
        /// lookup is cached, so the next lookup of the same name, in any letter case, is answered
        /// from a dictionary.
        /// </summary>
        public static bool TryGetPropertyKey(string str, out PROPERTYKEY key) {
            if(string.IsNullOrWhiteSpace(str)) {
                key = new PROPERTYKEY();
                return false;
            }

            if(dicCanonicalName.TryGetValue(str, out key)) {
                return true;
            }
            if(dicDisplayName.TryGetValue(str, out key)) {
                return true;
            }

            object pvd = null;
            try {
                if(SUCCEEDED(PSGetPropertyDescriptionByName(str, COMGUIDS.IID_IPropertyDescription, out pvd))) {
                    // After a canonical-name hit, the key is also cached under its localized
                    // display name, so a later lookup by that display name skips the COM calls.
                    if(pvd is IPropertyDescription ver && SUCCEEDED(ver.GetPropertyKey(out key))) {
                        dicCanonicalName[str] = key;
                        if(SUCCEEDED(ver.GetDisplayName(out var psz)) && psz != IntPtr.Zero) {
                            var displayName = Marshal.PtrToStringUni(psz);
                            if(!string.IsNullOrEmpty(displayName)) {
                                dicDisplayName[displayName] = key;
                            }
                            // The display-name buffer belongs to the caller and is freed only
                            // after it has been copied into a managed string.
                            CoTaskMemFree(psz);
                        }
                        return true;
                    }
                }
                // This fallback is reached when the property system does not know str as a
                // canonical name, for example when str is a column header as shown in the UI.
                if(tryGetKeyFromDisplayName(str, out key)) {
                    dicDisplayName[str] = key;
                    return true;
                }
                return false;
            }
            finally {
                // The property description is released on every path, including the early returns
                // inside the try.
                if(pvd != null) {
                    Marshal.ReleaseComObject(pvd);
                }
            }
        }

        /// <summary>
        /// Scans the desktop folder's detail columns for one whose header text equals str, ignoring
        /// case, and maps that column to its property key. It returns false with a zeroed key when
        /// no column matches or the desktop folder cannot be obtained.
        /// </summary>
        private static unsafe bool tryGetKeyFromDisplayName(string str, out PROPERTYKEY key) {
            IShellFolder desktopFolder = null;
            try {
                if(SUCCEEDED(SHGetDesktopFolder(out desktopFolder))) {
                    if(desktopFolder is IShellFolder2 sf2) {
                        // One SHELLDETAILS on the stack is reused for every column. Passing
                        // IntPtr.Zero as the item asks for column headers instead of item values.
                        var sd = stackalloc SHELLDETAILS[1];
                        var sbuf = new StringBuilder(MAX_PATH);
                        // The loop ends at the first column index that GetDetailsOf rejects, or
                        // after 500 columns.
                        for(int iDetail = 0; SUCCEEDED(sf2.GetDetailsOf(IntPtr.Zero, iDetail, sd)) && iDetail < 500; iDetail++) {
                            // The StrRet is converted into sbuf, which is limited to MAX_PATH
                            // characters. A longer header is cut short and will not match.
                            StrRetToBuf(ref sd->str, IntPtr.Zero, sbuf, sbuf.Capacity);
                            if(string.Equals(str, sbuf.ToString(), StringComparison.OrdinalIgnoreCase) && SUCCEEDED(sf2.MapColumnToSCID(iDetail, out key))) {
                                return true;
                            }
                        }
                    }
                }
                key = new PROPERTYKEY();
                return false;
            }
            finally {
                if(desktopFolder != null) {
                    Marshal.ReleaseComObject(desktopFolder);
                }
            }
        }

        /// <summary>
        /// Saves the desktop's icon positions, view mode, icon size and snap-to-grid setting to an
        /// XML file. A non-null path skips the save dialog and writes to that file directly. A null
        /// path asks the user, with a default file name. If any COM step fails, a message box says
        /// which one.
        /// </summary>
        public static void SaveDesktopIconPositions(IWin32Window window, string path = null) {
            IShellBrowser shellBrowser = getDekstopShellBrowser();
            IShellView shellView = null;
            if(shellBrowser != null) {
                try {
                    if(SUCCEEDED(shellBrowser.QueryActiveShellView(out shellView))) {
                        if(shellView is IFolderView2 folderView) {
                            // NOTE : COM object isn't IDisposable and don't support using statement
                            var lstItems = getItemPositions(folderView);
                            // Positions are read before the dialog is shown, so an empty desktop
                            // gets a message and no file prompt.
                            if(lstItems.Count > 0) {
                                using(var save = new SaveFileDialog()) {
                                    save.Title = StringResources.Option.Miscs[17];
                                    save.Filter = "XML file (*.xml)|*.xml";
                                    save.FileName = path ?? "DesktopIconPositions.xml";
                                    if(path != null || DialogResult.OK == save.ShowDialog(window)) {
                                        folderView.GetViewModeAndIconSize(out var viewMode, out var iconSize);
                                        folderView.GetCurrentFolderFlags(out var flags);
                                        // Only FWF_SNAPTOGRID is kept from the folder flags; the
                                        // other flags are not saved.
                                        var fSnapToGrid = flags.HasFlag(FOLDERFLAGS.FWF_SNAPTOGRID);
                                        SerializeIconPositions(save.FileName, lstItems, Screen.AllScreens, viewMode, iconSize, fSnapToGrid);
                                    }
                                }
                            }
                            else {
                                MessageBox.Show(window, "No items on the desktop or failed to get...", "EvbeTec");
                            }
                        }
                        else {
                            MessageBox.Show(window, "Failed to get desktop IFolderView2.", "EvbeTec");
                        }
                    }
                    else {
                        MessageBox.Show(window, "Failed to get desktop IShellView.", "EvbeTec");
                    }
                }
                finally {
                    // Both the view and the browser returned by getDekstopShellBrowser are
                    // released here; this method owns them.
                    if(shellView != null) {
                        Marshal.ReleaseComObject(shellView);
                    }
                    if(shellBrowser != null) {
                        Marshal.ReleaseComObject(shellBrowser);
                    }
                }
            }
            else {
                MessageBox.Show(window, "Failed to get desktop IShellBrowser.", "EvbeTec");
            }
        }

        /// <summary>
        /// Writes the layout as a DesktopIconPositions element. It holds a Screens list with the
        /// bounds of each monitor in order, then IconSize, ViewMode as an integer and SnapToGrid,
        /// then one Item per icon. Each Item has a Name attribute and IDL and Point children. Any
        /// failure, including opening the file, is shown in a message box and not rethrown.
        /// </summary>
        private static void SerializeIconPositions(string path, IList<Tuple<string, byte[], Point>> lst, Screen[] screens, FOLDERVIEWMODE viewMode, int iconSize, bool fSnapToGrid) {
            try {
                // FileMode.Create truncates an existing file, so a failure after this point can
                // leave a partial or empty file.
                using var fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);

                var rectConverter = new RectangleConverter();
                var pointConverter = new PointConverter();

                var root = new XElement("DesktopIconPositions");
                var xElmScreens = new XElement("Screens");
                for(var i = 0; i < screens.Length; i++) {
                    // Screen bounds are written in Screen.AllScreens order.
                    // DeserializeIconPositions compares them by index, so a change in monitor
                    // order counts as a mismatch.
                    xElmScreens.Add(new XElement("Screen", rectConverter.ConvertToString(screens[i].Bounds)));
                }
                root.Add(xElmScreens);
                root.Add(new XElement("IconSize", iconSize));
                root.Add(new XElement("ViewMode", (int)viewMode));
                root.Add(new XElement("SnapToGrid", fSnapToGrid));

                var xElmItems = new XElement("Items");
                foreach(var item in lst) {
                    var name = item.Item1;
                    var idl = item.Item2;
                    var pt = item.Item3;
                    // Items with an empty ID list are left out, because the loader has no way to
                    // recreate them.
                    if(!IsIDLNullOrEmpty(idl)) {
                        xElmItems.Add(new XElement("Item",
                        new XAttribute("Name", name),
                        new XElement("IDL", PersistenceWriter.ByteArrayToString(idl)),
                        new XElement("Point", pointConverter.ConvertToString(pt))));
                    }
                }
                root.Add(xElmItems);

                root.Save(fs);
            }
            catch(Exception ex) {
                MessageBox.Show(ex.ToString(), "Error");
            }
        }

        /// <summary>
        /// Gathers the name, ID list and position of each item in the view, in view order. Items
        /// whose index lookup fails, which are not Available, or whose position cannot be read are
        /// skipped, so the count can be lower than ItemCount.
        /// </summary>
        private static IList<Tuple<string, byte[], Point>> getItemPositions(IFolderView2 folderView) {
            var lst = new List<Tuple<string, byte[], Point>>();
            folderView.ItemCount(SVGIO.ALLVIEW, out var numItems);
            for(var i = 0; i < numItems; i++) {
                if(SUCCEEDED(folderView.Item(i, out var pidl))) {
                    using var si = new ShellItem(pidl, true);
                    // pidl is still valid here because the using ShellItem that owns it lives
                    // until the end of the iteration.
                    if(si.Available && SUCCEEDED(folderView.GetItemPosition(pidl, out var pt))) {
                        lst.Add(Tuple.Create(si.DisplayName, si.IDL, pt.ToPoint()));
                    }
                }
            }
            return lst;
        }

        /// <summary>
        /// Restores a layout saved by SaveDesktopIconPositions. A non-null path skips the open
        /// dialog. A null result from DeserializeIconPositions means an error was already shown or
        /// the user declined a screen mismatch. An empty list means the file had no usable items,
        /// and the user is told the XML is invalid.
        /// </summary>
        public static void LoadDesktopIconPositions(IWin32Window window, string path = null) {
            using(var open = new OpenFileDialog()) {
                open.Title = StringResources.Option.Miscs[18];
                open.Filter = "XML file (*.xml)|*.xml";
                open.FileName = path ?? "DesktopIconPositions.xml";
                if(path != null || DialogResult.OK == open.ShowDialog(window)) {
                    var lst = DeserializeIconPositions(open.FileName, Screen.AllScreens, out var viewMode, out var iconSize, out var fSnapToGrid);
                    if(lst != null) {
                        if(lst.Count > 0) {
                            IShellBrowser shellBrowser = getDekstopShellBrowser();
                            IShellView shellView = null;
                            if(shellBrowser != null) {
                                try {
                                    if(SUCCEEDED(shellBrowser.QueryActiveShellView(out shellView))) {
                                        if(shellView is IFolderView2 folderView) {
                                            var lstPidls = new List<IntPtr>();
                                            var lstPts = new List<POINT>();
                                            foreach(var item in lst) {
                                                // Each saved ID list is turned into a fresh PIDL.
                                                // Ones that cannot be created are left out, and
                                                // their points with them, so lstPidls and lstPts
                                                // stay index-aligned.
                                                var pidl = CreateIDL(item.Item1);
                                                if(pidl != IntPtr.Zero) {
                                                    lstPidls.Add(pidl);
                                                    lstPts.Add(new POINT(item.Item2));
                                                }
                                            }
                                            if(lstPidls.Count > 0) {
                                                // The mask names auto-arrange and snap-to-grid, and
                                                // the value is 0, so both are turned off. Otherwise
                                                // the view would rearrange the explicit positions.
                                                folderView.SetCurrentFolderFlags(FOLDERFLAGS.FWF_AUTOARRANGE | FOLDERFLAGS.FWF_SNAPTOGRID, 0);
                                                // Every item is first moved to one common point. The
                                                // view mode and icon size are then applied before
                                                // the real positions are set.
                                                var points = Enumerable.Repeat(new POINT(9600, 9600), lstPts.Count).ToArray();
                                                folderView.SelectAndPositionItems(lstPidls.Count, lstPidls.ToArray(), points, int.MinValue);
                                                // View mode and icon size are changed only when the
                                                // file supplied both. iconSize is passed through
                                                // Config.EnsureRange with the bounds 48 and 16
                                                // first.
                                                if(viewMode != FOLDERVIEWMODE.FVM_AUTO && iconSize != -1) {
                                                    folderView.SetViewModeAndIconSize(viewMode, Config.EnsureRange(iconSize, 48, 16));
                                                }
                                                folderView.SelectAndPositionItems(lstPidls.Count, lstPidls.ToArray(), lstPts.ToArray(), int.MinValue);
                                                // When the saved layout snapped to grid, a
                                                // WM_COMMAND is sent to the view window after
                                                // positioning, because snapping was turned off
                                                // above.
                                                if(fSnapToGrid) {
                                                    shellView.GetWindow(out var hSHELLDLL_DefView);
                                                    if(hSHELLDLL_DefView != IntPtr.Zero) {
                                                        SendMessage(hSHELLDLL_DefView, WM_COMMAND, (IntPtr)28788, IntPtr.Zero);
                                                    }
                                                }
                                                // The PIDLs created by CreateIDL are freed here,
                                                // once the view has used them.
                                                lstPidls.FreePidls();
                                                return;
                                            }
                                        }
                                        else {
                                            MessageBox.Show(window, "Failed to get desktop IFolderView2.", "EvbeTec");
                                            return;
                                        }
                                    }
                                    else {
                                        MessageBox.Show(window, "Failed to get desktop IShellView.", "EvbeTec");
                                    }
                                    // Every path inside the try ends the method, so the message
                                    // after the try block appears only when getDekstopShellBrowser
                                    // returned null.
                                    return;
                                }
                                finally {
                                    if(shellView != null) {
                                        Marshal.ReleaseComObject(shellView);
                                    }
                                }
                            }
                            MessageBox.Show(window, "Failed to get desktop IShellBrowser.", "EvbeTec");
                            return;
                        }
                        MessageBox.Show(window, "Failed to get icon positions. XML file is invalid.", "EvbeTec");
                    }
                }
            }
        }

        /// <summary>
        /// Reads a layout file and returns the items' ID lists and points. The out values keep
        /// their defaults when elements are missing: FVM_AUTO, -1 and true. Returns null after
        /// showing an error, or when the saved screens differ from the current ones and the user
        /// does not choose Yes. Screen or item entries that are malformed are skipped one by one,
        /// so one bad entry does not reject the file.
        /// </summary>
        private static IList<Tuple<byte[], Point>> DeserializeIconPositions(string path, Screen[] screensCurrent, out FOLDERVIEWMODE viewMode, out int iconSize, out bool fSnapToGrid) {
            viewMode = FOLDERVIEWMODE.FVM_AUTO;
            iconSize = -1;
            fSnapToGrid = true;
            try {
                using var fs = new FileStream(path, FileMode.Open, FileAccess.Read);

                var rectConverter = new RectangleConverter();
                var pointConverter = new PointConverter();

                var root = XElement.Load(fs);
                if(root != null) {
                    var xElmScreens = root.Element("Screens");
                    var lstScreens = new List<Rectangle>();
                    if(xElmScreens != null) {
                        foreach(var xElm in xElmScreens.Elements("Screen")) {
                            try {
                                lstScreens.Add((Rectangle)rectConverter.ConvertFromString(xElm.Value));
                            }
                            catch {
                            }
                        }
                    }
                    var fDiff = false;
                    // A mismatch is any difference in monitor count, or any bounds that differ at
                    // the same index. For example, one saved screen and two current screens always
                    // prompts.
                    if(screensCurrent.Length != lstScreens.Count) {
                        fDiff = true;
                    }
                    else {
                        for(var i = 0; i < lstScreens.Count; i++) {
                            if(lstScreens[i] != screensCurrent[i].Bounds) {
                                fDiff = true;
                                break;
                            }
                        }
                    }
                    if(fDiff && DialogResult.Yes != MessageBox.Show("Screens unmatched. Icons might not be positioned correctly.\r\nDo you want to continue?", "EvbeTec", MessageBoxButtons.YesNo)) {
                        return null;
                    }

                    var xElmIconSize = root.Element("IconSize");
                    if(xElmIconSize != null) {
                        // TryParse writes its out argument, so an IconSize element that cannot be
                        // parsed sets iconSize to 0 rather than leaving -1.
                        int.TryParse(xElmIconSize.Value, out iconSize);
                    }
                    var xElmViewMode = root.Element("ViewMode");
                    if(xElmViewMode != null) {
                        // EnumValidator.GetValueSafe is given FVM_ICON as its fallback value.
                        viewMode = EnumValidator.GetValueSafe(xElmViewMode.Value, FOLDERVIEWMODE.FVM_ICON);
                    }
                    var xElmSnapToGrid = root.Element("SnapToGrid");
                    if(xElmSnapToGrid != null) {
                        // Likewise, a SnapToGrid value that cannot be parsed sets fSnapToGrid to
                        // false.
                        bool.TryParse(xElmSnapToGrid.Value, out fSnapToGrid);
                    }
                    var lst = new List<Tuple<byte[], Point>>();
                    var xElmItems = root.Element("Items");
                    if(xElmItems != null) {
                        foreach(var xElm in xElmItems.Elements("Item")) {
                            var xElmIDL = xElm.Element("IDL");
                            var xElmPoint = xElm.Element("Point");
                            // An Item must have both IDL and Point. If the IDL or the point cannot
                            // be parsed, only that item is dropped.
                            if(xElmIDL != null && xElmPoint != null) {
                                try {
                                    var idl = PersistenceReader.ParseByteArray(xElmIDL.Value);
                                    var pt = (Point)pointConverter.ConvertFromString(xElmPoint.Value);
                                    if(!IsIDLNullOrEmpty(idl)) {
                                        lst.Add(Tuple.Create(idl, pt));
                                    }
                                }
                                catch {
                                }
                            }
                        }
                    }
                    return lst;
                }
            }
            catch(Exception ex) {
                MessageBox.Show(ex.ToString(), "Error");
            }
            return null;
        }

        /// <summary>
        /// Finds the desktop's shell window through the ShellWindows object and asks it for its
        /// IShellBrowser service. Returns null if the lookup fails or any exception is thrown. The
        /// caller owns the returned browser and must release it. The ShellWindows object and the
        /// window object are released here.
        /// </summary>
        private static IShellBrowser getDekstopShellBrowser() {
            ShellWindows shellWindows = null;
            object pvWindow = null;
            try {
                shellWindows = (ShellWindows)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("9BA05972-F6A8-11CF-A442-00A0C90A8F39")));
                object w = null;
                object v = null;
                // SWFO_NEEDDISPATCH asks for the window's dispatch object. The empty location
                // arguments are ignored for a SWC_DESKTOP lookup.
                pvWindow = shellWindows.FindWindowSW(ref w, ref v, (int)ShellWindowTypeConstants.SWC_DESKTOP, out _, (int)ShellWindowFindWindowOptions.SWFO_NEEDDISPATCH);
                if(pvWindow is _IServiceProvider sp) {
                    sp.QueryService(COMGUIDS.SID_SShellBrowser, COMGUIDS.IID_IShellBrowser, out var shellBrowser);
                    return shellBrowser as IShellBrowser;
                }
            }
            catch(Exception) {
            }
            finally {
                if(shellWindows != null) {
                    Marshal.ReleaseComObject(shellWindows);
                }
                if(pvWindow != null) {
                    Marshal.ReleaseComObject(pvWindow);
                }
            }
            return null;
        }

        /// <summary>
        /// Combines a focused ID list with a selection into one list, with idl first. With idl
        /// null, the result is a copy of selection, not deduplicated. With selection null, it is a
        /// list holding only idl. With both null, it throws ArgumentNullException.
        /// </summary>
        public static IList<ItemIDList> AggregateIDLs(ItemIDList idl, IList<ItemIDList> selection) {
            if(selection != null) {
                if(idl == null) {
                    return new List<ItemIDList>(selection);
                }
                var lst = new List<ItemIDList>() { idl };
                if(selection.Count > 0) {
                    lst.AddRange(selection);
                    // Example: idl A with selection [B, A] gives lst [A, B, A].
                    // EliminateDuplicateIDLs returns two entries, the counts differ, and lst is
                    // rebuilt from the deduplicated pointers. When nothing was removed, the
                    // original lst is kept and the pointer copies are freed.
                    var lstIDLs = EliminateDuplicateIDLs(lst);
                    if(lstIDLs.Count != lst.Count) {
                        lst.Clear();
                        foreach(var pidl in lstIDLs) {
                            // The ShellItem is created with true and disposed after the cast,
                            // which ends each deduplicated pointer's use here.
                            using(var si = new ShellItem(pidl, true)) {
                                lst.Add((ItemIDList)si);
                            }
                        }
                    }
                    else {
                        lstIDLs.FreePidls();
                    }
                }
                return lst;
            }
            if(idl != null) {
                return new List<ItemIDList>() { idl };
            }
            throw new ArgumentNullException();
        }

        /// <summary>
        /// Binds to the parent folder of the first available item and collects clones of each
        /// available item's last ID. On true, the caller owns shellFolder and every pointer in
        /// apidl. On false, both outputs are null and anything acquired has already been released.
        /// Items from a different parent still add their last IDs, relative to their own parent.
        /// </summary>
        public static bool BindToParent(IList<ItemIDList> idls, out IShellFolder shellFolder, out IntPtr[] apidl) {
            apidl = null;
            shellFolder = null;

            var lst = new List<IntPtr>();
            foreach(var item in idls) {
                using var si = new ShellItem((byte[])item, false);
                if(si.Available) {
                    if(shellFolder == null) {
                        // Only the first available item is bound. If that bind fails, shellFolder
                        // stays null, the next available item tries again, and so on.
                        TryBindToParent((IntPtr)si, out shellFolder);
                    }
                    var pidl = si.LastPIDL;
                    if(pidl != IntPtr.Zero) {
                        // The last ID is cloned because it points into the ShellItem's memory,
                        // which is freed when the ShellItem is disposed at the end of the
                        // iteration.
                        lst.Add(ILClone(pidl));
                    }
                }
            }
            if(shellFolder != null && lst.Count > 0) {
                apidl = lst.ToArray();
                return true;
            }
            if(shellFolder != null) {
                Marshal.ReleaseComObject(shellFolder);
                shellFolder = null;
            }
            lst.FreePidls();
            return false;
        }

        /// <summary>
        /// An iterator that yields a managed copy of each child's ID list, filtered by shcontf.
        /// Nothing runs until enumeration starts. The enumerator and folder are released when
        /// enumeration ends or the consumer disposes the enumerator, so a consumer that stops early
        /// must dispose it. Yields nothing if EnumObjects does not return exactly S_OK.
        /// </summary>
        public static IEnumerable<ItemIDList> EnumerateIDLs(ShellItem shellItemFolder, SHCONTF shcontf) {
            var sf = shellItemFolder.ShellFolder;
            IEnumIDList eidl = null;
            try {
                if(sf.EnumObjects(IntPtr.Zero, shcontf, out eidl) == HRESULT.S_OK) {
                    while(eidl.Next(out var pidl)) {
                        if(pidl != IntPtr.Zero) {
                            // The child PIDL is copied into managed bytes and freed before the
                            // yield. Each yielded value holds only a child-relative ID, not a full
                            // path from the desktop.
                            var idl = GetIDLData(pidl);
                            CoTaskMemFree(pidl);
                            yield return (ItemIDList)idl;
                        }
                    }
                }
            }
            finally {
                if(eidl != null) {
                    Marshal.ReleaseComObject(eidl);
                }
                if(sf != null) {
                    Marshal.ReleaseComObject(sf);
                }
            }
        }

        /// <summary>
        /// Like EnumerateIDLs, but each child is combined with the folder's own ID list to yield
        /// its file-system path. The same deferred release rules apply.
        /// </summary>
        public static IEnumerable<string> EnumeratePaths(ShellItem shellItemFolder, SHCONTF shcontf) {
            var sf = shellItemFolder.ShellFolder;
            IEnumIDList eidl = null;
            try {
                if(sf.EnumObjects(IntPtr.Zero, shcontf, out eidl) == HRESULT.S_OK) {
                    while(eidl.Next(out var pidl)) {
                        if(pidl != IntPtr.Zero) {
                            using(var si = new ShellItem((IntPtr)shellItemFolder, pidl)) {
                                var path = si.Path;
                                // The child PIDL is freed before the yield, after its path has
                                // been read. The ShellItem is disposed when the consumer asks for
                                // the next item.
                                CoTaskMemFree(pidl);
                                yield return path;
                            }
                        }
                    }
                }
            }
            finally {
                if(eidl != null) {
                    Marshal.ReleaseComObject(eidl);
                }
                if(sf != null) {
                    Marshal.ReleaseComObject(sf);
                }
            }
        }

        /// <summary>
        /// Display-name and canonical-name caches for TryGetPropertyKey. Keys ignore case and
        /// entries are never removed. Because both are static, every caller in the process shares
        /// them.
        /// </summary>
        private static IDictionary<string, PROPERTYKEY> dicDisplayName = new Dictionary<string, PROPERTYKEY>(StringComparer.OrdinalIgnoreCase);
        private static IDictionary<string, PROPERTYKEY> dicCanonicalName = new Dictionary<string, PROPERTYKEY>(StringComparer.OrdinalIgnoreCase);
    }
}
