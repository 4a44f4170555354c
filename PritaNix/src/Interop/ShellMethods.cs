/*
 * Converts shell item ID lists between managed byte arrays and native CoTaskMem copies, and builds
 * shell operations on them. To do so it binds a parent or folder IShellFolder and asks it for
 * names, attributes, UI objects and data objects. Native lists from CreateIDL, GetParentIDL,
 * EliminateDuplicateIDLs and CreateNewItem belong to the caller, while temporary copies made
 * inside a method are freed there. Clipboard, drag and property methods turn lists into one
 * IShellItemArray data object. Context menus give this program's commands ids below 0x100 and the
 * shell's ids from 0x100 up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows.Forms;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace PritaNix.Interop {
    /// <summary>
    /// Item ID list helpers and the shell operations built on them: names and paths, attributes,
    /// the clipboard, drag and drop, context menus, properties and new items. An ID list in bytes
    /// (byte[]) is a run of items, each led by its 2-byte size, ended by a zero size.
    /// </summary>
    internal static class ShellMethods {
        /// <summary>
        /// High flags of the lParam of IShellFolder.CompareIDs. CANONICALONLY asks only whether two
        /// lists name the same item, and ALLFIELDS compares every detail. The low word, which would
        /// name a column, stays zero here.
        /// </summary>
        private const int SHCIDS_CANONICALONLY = 0x10000000;
        /// <summary>
        /// unchecked because 0x80000000 exceeds int.MaxValue; as an int it is negative.
        /// </summary>
        private const int SHCIDS_ALLFIELDS = unchecked((int)0x80000000);

        #region ID lists

        /// <summary>
        /// A native copy of the ID list, freed with CoTaskMemFree; zero for null or empty.
        /// </summary>
        public static IntPtr CreateIDL(byte[] idl) {
            if(IsIDLNullOrEmpty(idl)) {
                return IntPtr.Zero;
            }
            // The array already ends with its zero size, so copying its whole length gives a
            // complete native list.
            IntPtr pidl = Marshal.AllocCoTaskMem(idl.Length);
            Marshal.Copy(idl, 0, pidl, idl.Length);
            return pidl;
        }

        /// <summary>
        /// Copies a native list into a new array sized by walking its item sizes. The native list
        /// stays the caller's.
        /// </summary>
        public static byte[] GetIDLData(IntPtr pidl) {
            if(pidl == IntPtr.Zero) {
                return null;
            }
            var idl = new byte[GetIDLSize(pidl)];
            Marshal.Copy(pidl, idl, 0, idl.Length);
            return idl;
        }

        /// <summary>
        /// Parses a path or parsing name with SHParseDisplayName. Empty input or a failed parse
        /// gives null. The temporary native list is freed in finally, even if the copy throws.
        /// </summary>
        public static byte[] GetIDLData(string path) {
            if(string.IsNullOrEmpty(path) || PInvoke.SHParseDisplayName(path, out IntPtr pidl) != 0) {
                return null;
            }
            try {
                return GetIDLData(pidl);
            }
            finally {
                PInvoke.CoTaskMemFree(pidl);
            }
        }

        /// <summary>
        /// True when there is no list at all; the two zero bytes of the desktop are a valid list.
        /// </summary>
        public static bool IsIDLNullOrEmpty(byte[] idl) {
            return idl == null || idl.Length < 2;
        }

        /// <summary>
        /// The size in bytes, the closing zero size included.
        /// </summary>
        private static int GetIDLSize(IntPtr pidl) {
            int size = 0, cb;
            // Reads each item's 2-byte size as unsigned and hops over it until the zero size.
            // Items of 14 and 20 bytes give 34, and the 2-byte terminator makes 36.
            while((cb = (ushort)Marshal.ReadInt16(pidl, size)) != 0) {
                size += cb;
            }
            return size + 2;
        }

        /// <summary>
        /// Counts items with the same size walk; the desktop's bare terminator and a zero PIDL both
        /// give 0.
        /// </summary>
        public static int ILCount(ShellItem shellItem) {
            IntPtr pidl = shellItem.PIDL;
            int count = 0;
            if(pidl != IntPtr.Zero) {
                for(int offset = 0, cb; (cb = (ushort)Marshal.ReadInt16(pidl, offset)) != 0; offset += cb) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// A new list without the last item (the desktop stays the desktop).
        /// </summary>
        public static IntPtr GetParentIDL(IntPtr pidl) {
            // Goes through a managed copy, so the input list is left untouched and the result is a
            // fresh CoTaskMem list the caller frees.
            byte[] idl = GetIDLData(pidl);
            return idl == null ? IntPtr.Zero : CreateIDL(ParentIDL(idl));
        }

        /// <summary>
        /// Keeps the bytes before the last item and ends them with two zero bytes, which a new
        /// array already holds. Example: items of 10 and 12 bytes put the last item at offset 10,
        /// so the result is 12 bytes, the first item followed by the terminator. One item gives the
        /// 2-byte desktop list, and the desktop list gives itself. The array must end with its
        /// terminator, because BitConverter throws when a size runs past the end.
        /// </summary>
        private static byte[] ParentIDL(byte[] idl) {
            int last = 0;
            for(int offset = 0, cb; (cb = BitConverter.ToUInt16(idl, offset)) != 0; offset += cb) {
                last = offset;
            }
            var parent = new byte[last + 2];
            Array.Copy(idl, parent, last);
            return parent;
        }

        public static IntPtr GetSimpleIDListFromPath(string path, FileAttributes attributes) {
            // SHSimpleIDListFromPath is tried first. Only for directories does a zero result fall
            // back to a full SHParseDisplayName. The caller frees any nonzero result.
            IntPtr pidl = SHSimpleIDListFromPath(path);
            if(pidl == IntPtr.Zero && attributes.HasFlag(FileAttributes.Directory) && PInvoke.SHParseDisplayName(path, out pidl) != 0) {
                // A failed parse is turned back into zero, so callers need only check for zero.
                pidl = IntPtr.Zero;
            }
            return pidl;
        }

        /// <summary>
        /// True when the desktop folder reports that both absolute lists name the same item. A
        /// desktop folder passed in stays the caller's; for null one is made here and released in
        /// finally. HRESULT_CODE of the result is 0 for equal lists.
        /// </summary>
        public static bool CompareIDs(IntPtr pidl1, IntPtr pidl2, IShellFolder shellFolderDesktop) {
            if(pidl1 == IntPtr.Zero || pidl2 == IntPtr.Zero) {
                return false;
            }
            IShellFolder desktop = shellFolderDesktop ?? CreateDekstopShellFolder();
            try {
                return desktop != null && MCR.HRESULT_CODE(desktop.CompareIDs((IntPtr)SHCIDS_CANONICALONLY, pidl1, pidl2)) == 0;
            }
            finally {
                if(shellFolderDesktop == null && desktop != null) {
                    Marshal.ReleaseComObject(desktop);
                }
            }
        }

        /// <summary>
        /// A wrapper whose instance is not an IShellFolder passes null, and the overload then makes
        /// and releases its own desktop folder.
        /// </summary>
        public static bool CompareIDs<T>(IntPtr pidl1, IntPtr pidl2, ComObject<T> shellFolder) where T : class {
            return CompareIDs(pidl1, pidl2, shellFolder.Instance as IShellFolder);
        }

        /// <summary>
        /// 0 when the two lists name the same item; offset skips bytes at the start of the first.
        /// </summary>
        public static int ComparePidls(IntPtr pidl1, IntPtr pidl2, bool fCanonical = true, int offset = 0) {
            // A zero argument or a missing desktop folder gives -1; otherwise the low word of
            // CompareIDs, which is 0 when the lists are equal. fCanonical false sends
            // SHCIDS_ALLFIELDS. offset moves pidl1's address, so it must land on an item boundary:
            // an offset equal to the size of the first item compares the rest of that list.
            if(pidl1 == IntPtr.Zero || pidl2 == IntPtr.Zero) {
                return -1;
            }
            IShellFolder desktop = CreateDekstopShellFolder();
            try {
                return desktop == null ? -1 : MCR.HRESULT_CODE(desktop.CompareIDs((IntPtr)(fCanonical ? SHCIDS_CANONICALONLY : SHCIDS_ALLFIELDS), pidl1 + offset, pidl2));
            }
            finally {
                if(desktop != null) {
                    Marshal.ReleaseComObject(desktop);
                }
            }
        }

        public static bool ComparePidlToPath(IShellFolder shellFolder, IntPtr pidl, string path) {
            // Compares pidl's parsing name in shellFolder with path, ignoring case, so "C:\Temp"
            // matches "c:\temp". A name that can't be read is null and gives false.
            return !string.IsNullOrEmpty(path) && string.Equals(GetDisplayName(shellFolder, pidl, false), path, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// New native copies of the lists in their first order, each once; the caller owns them.
        /// </summary>
        public static List<IntPtr> EliminateDuplicateIDLs(IEnumerable<ItemIDList> idls) {
            var list = new List<ItemIDList>();
            if(idls != null) {
                foreach(ItemIDList idl in idls) {
                    // Duplicates are byte-for-byte equal lists. Each new list is checked against
                    // all kept ones, so the work grows with the square of the count. Null entries
                    // are skipped.
                    if(idl != null && !list.Any(i => ((byte[])i).SequenceEqual((byte[])idl))) {
                        list.Add(idl);
                    }
                }
            }
            // Copies are made only after filtering. An entry of fewer than two bytes comes out as
            // IntPtr.Zero.
            return list.Select(idl => CreateIDL(idl)).ToList();
        }

        #endregion

        #region Names and attributes

        /// <summary>
        /// The parsing name (a file system path, or "::{GUID}" for virtual folders).
        /// </summary>
        public static string GetPath(this IntPtr pidl) {
            // An extension on IntPtr. A zero list, or one that can't be bound to a parent, gives
            // null.
            return GetDisplayName(pidl, false);
        }

        /// <summary>
        /// fDisplayName gives the name shown to the user, otherwise the parsing name.
        /// </summary>
        public static string GetDisplayName(IntPtr pidl, bool fDisplayName) {
            // GetDisplayNameOf takes a list relative to its folder, so this binds to the parent
            // and asks about the last item only. The parent is released once the name is read.
            if(pidl != IntPtr.Zero && TryBindToParent(pidl, out IShellFolder shellFolder, out IntPtr pidlLast)) {
                try {
                    return GetDisplayName(shellFolder, pidlLast, fDisplayName);
                }
                finally {
                    Marshal.ReleaseComObject(shellFolder);
                }
            }
            return null;
        }

        public static string GetDisplayName(IShellFolder shellFolder, IntPtr pidl, bool fDisplayName) {
            // NORMAL gives the name shown to the user and FORPARSING gives the parsing name. Any
            // result other than Ok gives null.
            if(shellFolder != null && shellFolder.GetDisplayNameOf(pidl, fDisplayName ? SHGDNF.NORMAL : SHGDNF.FORPARSING, out string name) == HResult.Ok) {
                return name;
            }
            return null;
        }

        public static string GetDisplayName<T>(ComObject<T> shellFolder, IntPtr pidl, bool fDisplayName) where T : class {
            // A wrapper whose instance is not an IShellFolder gives null.
            return GetDisplayName(shellFolder.Instance as IShellFolder, pidl, fDisplayName);
        }

        public static bool TryGetAttributes(IntPtr pidl, ref SFGAO attributes) {
            // attributes goes in with the bits to ask about and comes back with the ones that
            // hold. A failed bind or query gives false.
            if(pidl != IntPtr.Zero && TryBindToParent(pidl, out IShellFolder shellFolder, out IntPtr pidlLast)) {
                try {
                    return shellFolder.GetAttributesOf(1, new[] { pidlLast }, ref attributes) == HResult.Ok;
                }
                finally {
                    Marshal.ReleaseComObject(shellFolder);
                }
            }
            return false;
        }

        /// <summary>
        /// The parent folder of the item and the item's last ID within it (which points into
        /// pidl and must not be freed). The caller releases the folder.
        /// </summary>
        public static bool TryBindToParent(IntPtr pidl, out IShellFolder shellFolder, out IntPtr pidlLast) {
            shellFolder = null;
            pidlLast = IntPtr.Zero;
            // Both outs are cleared first, so a zero pidl leaves them null and zero. Success needs
            // Ok and a folder that is not null.
            return pidl != IntPtr.Zero && PInvoke.SHBindToParent(pidl, COMGUIDS.IID_IShellFolder, out shellFolder, out pidlLast) == HResult.Ok && shellFolder != null;
        }

        public static bool TryBindToParent(IntPtr pidl, out IShellFolder shellFolder) {
            // The last ID is thrown away, but the caller still releases the folder.
            return TryBindToParent(pidl, out shellFolder, out _);
        }

        public static IShellFolder CreateDekstopShellFolder() {
            // The HRESULT is ignored; the caller releases any folder that comes back.
            PInvoke.SHGetDesktopFolder(out IShellFolder desktop);
            return desktop;
        }

        /// <summary>
        /// The folder itself (not its parent); the caller releases it.
        /// </summary>
        public static IShellFolder GetFolder(IntPtr pidl) {
            IShellFolder desktop = CreateDekstopShellFolder();
            // A zero pidl, or a list whose first size is 0, is the desktop itself, so the desktop
            // object is handed over unreleased. When no desktop folder can be made, null comes
            // back.
            if(desktop == null || pidl == IntPtr.Zero || (ushort)Marshal.ReadInt16(pidl) == 0) {
                return desktop;
            }
            try {
                // Any result other than Ok, or an object that is not an IShellFolder, gives null.
                // The desktop is released either way, and the bound folder goes to the caller.
                return desktop.BindToObject(pidl, IntPtr.Zero, COMGUIDS.IID_IShellFolder, out object folder) == HResult.Ok ? folder as IShellFolder : null;
            }
            finally {
                Marshal.ReleaseComObject(desktop);
            }
        }

        public static IShellFolder GetFolder(ShellItem shellItem) {
            return GetFolder(shellItem.PIDL);
        }

        public static ComObject<T> BindToFolder<T>(IntPtr pidl) where T : class {
            // A failed bind, or a folder that is not a T, gives a wrapper around null.
            return new ComObject<T>(GetFolder(pidl) as T);
        }

        /// <summary>
        /// The shell's info tip (type, size, dates...). fAllowSlow lets it read the file.
        /// </summary>
        public static string GetShellInfoTipText(IntPtr pidl, bool fAllowSlow = true) {
            if(pidl != IntPtr.Zero && TryBindToParent(pidl, out IShellFolder shellFolder, out IntPtr pidlLast)) {
                object o = null;
                try {
                    // Asks the parent for the item's IQueryInfo UI object.
                    o = shellFolder.GetUIObjectOf(new[] { pidlLast }, COMGUIDS.IID_IQueryInfo);
                    if(o is IQueryInfo queryInfo && queryInfo.GetInfoTip(fAllowSlow ? 8 : 0, out string tip) == HResult.Ok) {
                        return tip;
                    }
                }
                catch(Exception) {
                }
                finally {
                    if(o != null) {
                        Marshal.ReleaseComObject(o);
                    }
                    Marshal.ReleaseComObject(shellFolder);
                }
            }
            // Any failure, a thrown COM error included, gives an empty string rather than null.
            return string.Empty;
        }

        /// <summary>
        /// The target a shortcut points to, resolved as opt asks within msecTimeout.
        /// </summary>
        public static IntPtr GetLinkTarget(IntPtr pidl, IntPtr hwnd, ResolveOption opt, int msecTimeout, out string pathTarget) {
            pathTarget = null;
            // The shortcut is loaded from the item's parsing name. A missing name gives zero, and
            // a name that is not a loadable file throws into the catch and gives zero too.
            string path = GetPath(pidl);
            if(string.IsNullOrEmpty(path)) {
                return IntPtr.Zero;
            }
            object link = null;
            try {
                link = Activator.CreateInstance(Type.GetTypeFromCLSID(COMGUIDS.CLSID_ShellLink));
                ((IPersistFile)link).Load(path, 0);
                var shellLink = (IShellLinkW)link;
                // SLR_NO_UI keeps the shell silent; the time limit sits in the high word.
                int flags = opt == ResolveOption.None || opt == ResolveOption.Silent ? 1 | (Math.Max(msecTimeout, 1) << 16) : 0;
                // With a 3000 ms timeout, flags are 1 | (0xBB8 << 16) = 0x0BB80001, and a timeout
                // of 0 or less becomes 1 ms. None skips Resolve. Silent resolves with no owner
                // window. Any other option resolves with hwnd and flags 0, so the shell may show
                // its own UI, and a failed resolve gives zero.
                if(opt != ResolveOption.None && shellLink.Resolve(opt == ResolveOption.Silent ? IntPtr.Zero : hwnd, flags) != HResult.Ok) {
                    return IntPtr.Zero;
                }
                // GetPath fills at most MAX_PATH characters.
                var sb = new StringBuilder(PInvoke.MAX_PATH);
                shellLink.GetPath(sb, sb.Capacity, IntPtr.Zero, 0);
                pathTarget = sb.ToString();
                // The list the link returns belongs to the caller, who frees it.
                shellLink.GetIDList(out IntPtr pidlTarget);
                return pidlTarget;
            }
            catch(Exception) {
                return IntPtr.Zero;
            }
            finally {
                if(link != null) {
                    Marshal.ReleaseComObject(link);
                }
            }
        }

        public static string StrFormatByteSize(long size) {
            // Formats with the Windows byte-size formatter into a 32-character buffer; the
            // returned pointer is ignored.
            var sb = new StringBuilder(32);
            StrFormatByteSizeW(size, sb, sb.Capacity);
            return sb.ToString();
        }

        public static string MakeNewItemName(FileItemType type) {
            // Any type other than Folder and Link, TextFile included, gets the text document name.
            // The names are fixed English text.
            switch(type) {
                case FileItemType.Folder:
                    return "New folder";
                case FileItemType.Link:
                    return "New Shortcut.lnk";
                default:
                    return "New Text Document.txt";
            }
        }

        #endregion

        #region Item arrays and data objects

        public static IShellItemArray CreateShellItemArray(IntPtr[] pidls) {
            // Makes one shell item array from absolute lists; null when the call fails.
            return PInvoke.SHCreateShellItemArrayFromIDLists(pidls.Length, pidls, out IShellItemArray shellItemArray) == HResult.Ok ? shellItemArray : null;
        }

        public static bool ExtractShellItemArray(IShellItemArray shellItemArray, out List<IntPtr> pidls) {
            // True only when an array was given and at least one list came out of it; for a null
            // array pidls is null.
            pidls = shellItemArray == null ? null : shellItemArray.ExtractToPidl();
            return pidls != null && pidls.Count > 0;
        }

        public static IDataObject CreateDataObjectFrom(IntPtr pidlFolder, IntPtr[] pidlsRelative) {
            // pidlsRelative are single-level lists inside pidlFolder. GetFolder binds that folder,
            // and a zero or empty list gives the desktop. The folder is released once the data
            // object is made.
            IShellFolder shellFolder = GetFolder(pidlFolder);
            if(shellFolder == null) {
                return null;
            }
            try {
                return shellFolder.GetDataObjectOf(pidlsRelative, out IDataObject dataObject) ? dataObject : null;
            }
            finally {
                Marshal.ReleaseComObject(shellFolder);
            }
        }

        private static IDataObject CreateDataObject(IEnumerable<byte[]> idls) {
            // Null and too-short lists are dropped before the native copies are made. With none
            // left no array is made and null comes back.
            var pidls = idls.Where(idl => !IsIDLNullOrEmpty(idl)).Select(idl => CreateIDL(idl)).ToArray();
            try {
                IShellItemArray array = pidls.Length == 0 ? null : CreateShellItemArray(pidls);
                return array?.ToDataObject();
            }
            finally {
                // The native copies are freed after the array and its data object are built,
                // whether or not building succeeded.
                foreach(IntPtr pidl in pidls) {
                    PInvoke.CoTaskMemFree(pidl);
                }
            }
        }

        /// <summary>
        /// Strings joined by zero characters, ended by an extra zero, as the shell stores lists.
        /// </summary>
        public static string MakeZeroDelimitedStrings(string[] strs) {
            // {"a","b"} gives "a\0b\0\0", and an empty array gives a single "\0".
            return string.Concat(strs.Select(s => s + "\0")) + "\0";
        }

        public static string[] ExtractZeroDelimitedStrings(IntPtr p, int length, bool fUnicode) {
            // length is in bytes, so Unicode text has half as many characters: 20 bytes read 10
            // characters. Splitting drops empty entries, so the closing double zero leaves no
            // blank names.
            string str = fUnicode ? Marshal.PtrToStringUni(p, length / 2) : Marshal.PtrToStringAnsi(p, length);
            return str.Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion

        #region Clipboard

        public static void SetStringClipboard(string str, bool fSound = false) {
            // Null or empty text is ignored.
            if(string.IsNullOrEmpty(str)) {
                return;
            }
            try {
                // true keeps the text on the clipboard after the program exits. A clipboard that
                // can't be opened throws ExternalException, and then the Hand sound plays.
                Clipboard.SetDataObject(str, true);
                if(fSound) {
                    FileOperationSound.Play(OperationSound.Copy);
                }
            }
            catch(ExternalException) {
                SystemSounds.Hand.Play();
            }
        }

        public static void SetStringClipboard(IEnumerable<string> strs, bool fSound = false) {
            // Lines are joined with CRLF; an empty sequence joins to an empty string, which is
            // ignored.
            SetStringClipboard(string.Join("\r\n", strs), fSound);
        }

        /// <summary>
        /// Puts the items on the clipboard the way the shell's copy and cut do, with the preferred
        /// drop effect telling a later paste to move (cut) or copy.
        /// </summary>
        private static bool SetClipboardFileDropData(IDataObject dataObject, bool fCut) {
            if(dataObject == null) {
                return false;
            }
            // The COM data object is wrapped in a WinForms DataObject so a named format can be
            // added beside the shell's own.
            var data = new DataObject(dataObject);
            // The 4 bytes hold 2 (Move) for cut and 5 (Copy 1 | Link 4) for copy, written as an
            // int in machine byte order.
            data.SetData("Preferred DropEffect", new MemoryStream(BitConverter.GetBytes((int)(fCut ? DragDropEffects.Move : DragDropEffects.Copy | DragDropEffects.Link))));
            try {
                Clipboard.SetDataObject(data, true);
                return true;
            }
            catch(ExternalException) {
                return false;
            }
        }

        public static bool SetClipboardFileDropPaths(IList<ItemIDList> idls, bool fCut, IntPtr hwnd) {
            // Lists that are null or too short are dropped inside CreateDataObject. When none
            // remain the data object is null and false comes back.
            return idls != null && idls.Count > 0 && SetClipboardFileDropData(CreateDataObject(idls.Select(idl => (byte[])idl)), fCut);
        }

        public static bool SetClipboardFileDropPaths(ShellItem folder, IntPtr[] pidlsRelative, bool fCut, IntPtr hwnd) {
            // pidlsRelative are items inside folder, and folder.PIDL picks the folder to bind.
            return SetClipboardFileDropData(CreateDataObjectFrom(folder.PIDL, pidlsRelative), fCut);
        }

        public static bool SetClipboardFileDropPaths(List<string> paths, bool fCut, IntPtr hwnd) {
            // Each path is parsed to a list first. Paths that fail to parse become null and are
            // dropped.
            return paths != null && paths.Count > 0 && SetClipboardFileDropData(CreateDataObject(paths.Select(path => GetIDLData(path))), fCut);
        }

        public static bool SetClipboardFileDropPaths(IShellView shellView, bool fCut, IntPtr hwnd) {
            // A null view gives false without touching the clipboard.
            IShellItemArray array = shellView?.GetSelectionArray();
            return array != null && SetClipboardFileDropData(array.ToDataObject(), fCut);
        }

        public static bool ClipboardContainsFileDropList(bool shellIDListOnly = false, bool allowTypesWhichMayHaveData = false) {
            return ClipboardContainsFileDropList(IntPtr.Zero, shellIDListOnly, allowTypesWhichMayHaveData);
        }

        /// <summary>
        /// True when the clipboard holds items to paste: the shell's ID list, or (unless
        /// shellIDListOnly) a file drop list; allowTypesWhichMayHaveData also accepts virtual
        /// file contents.
        /// </summary>
        public static bool ClipboardContainsFileDropList(IntPtr hwnd, bool shellIDListOnly, bool allowTypesWhichMayHaveData) {
            try {
                // OleGetClipboard returns 0 when it hands back a data object.
                if(PInvoke.OleGetClipboard(out IDataObject dataObject) == 0 && dataObject != null) {
                    try {
                        // ShellIDList is always in the list. CF_HDROP is added unless
                        // shellIDListOnly is set, and FileGroupDescriptorW is added when
                        // allowTypesWhichMayHaveData is set. The whole list goes to
                        // QueryDataFormats at once.
                        var formats = new List<ushort> { ClipboardFormats.ShellIDList };
                        if(!shellIDListOnly) {
                            formats.Add(ClipboardFormats.CF_HDROP);
                        }
                        if(allowTypesWhichMayHaveData) {
                            // GetFormat registers the name if needed and gives its id. Clipboard
                            // format ids fit in 16 bits, so the cast to ushort loses nothing.
                            formats.Add((ushort)DataFormats.GetFormat("FileGroupDescriptorW").Id);
                        }
                        return dataObject.QueryDataFormats(formats, out _);
                    }
                    finally {
                        // Released before the result is returned, whatever QueryDataFormats does.
                        Marshal.ReleaseComObject(dataObject);
                    }
                }
            }
            catch(Exception) {
            }
            // Any exception, such as a busy clipboard, gives false.
            return false;
        }

        public static DragDropEffects GetPreferredDropEffectFromClipboard() {
            try {
                // Reads the int that SetClipboardFileDropData writes; the stream needs at least 4
                // bytes. Example: 2 gives Move, and 5 gives Copy | Link.
                if(Clipboard.GetData("Preferred DropEffect") is MemoryStream stream && stream.Length >= 4) {
                    var buffer = new byte[4];
                    stream.Read(buffer, 0, 4);
                    return (DragDropEffects)BitConverter.ToInt32(buffer, 0);
                }
            }
            catch(ExternalException) {
            }
            // No value, a short stream or a clipboard that can't be opened gives None.
            return DragDropEffects.None;
        }

        #endregion

        #region Drag and drop

        /// <summary>
        /// Offers data to the item's drop target. With fQueryOnly the target only tells which
        /// effect it would take; otherwise the data is dropped. Returns whether it was accepted.
        /// </summary>
        public static bool dropDataObject(IDataObject dataObject, IntPtr pidl, int keyState, DragDropEffects allowedEffect, out DragDropEffects effect, bool fQueryOnly) {
            effect = DragDropEffects.None;
            // The item's parent folder supplies the drop target for its last ID. A null data
            // object or a failed bind gives false before anything is made.
            if(dataObject == null || !TryBindToParent(pidl, out IShellFolder shellFolder, out IntPtr pidlLast)) {
                return false;
            }
            object o = null;
            try {
                o = shellFolder.GetUIObjectOf(new[] { pidlLast }, COMGUIDS.IID_IDropTarget);
                if(o is _IDropTarget dropTarget) {
                    // Both DragEnter and Drop get the point (0, 0).
                    var pt = new POINT(0, 0);
                    // effect goes in as the allowed effects, and the target narrows it to the one
                    // it would take.
                    effect = allowedEffect;
                    // A refusal or None ends the drag with DragLeave, so the target does not keep
                    // its drag state.
                    if(dropTarget.OleDragEnter(dataObject, keyState, pt, ref effect) != HResult.Ok || effect == DragDropEffects.None) {
                        dropTarget.OleDragLeave();
                        effect = DragDropEffects.None;
                        return false;
                    }
                    if(fQueryOnly) {
                        // A query also ends with DragLeave, so nothing is dropped and the target
                        // is reset.
                        dropTarget.OleDragLeave();
                        return true;
                    }
                    // After Drop, effect is what the target did, for example Move or Copy.
                    return dropTarget.OleDrop(dataObject, keyState, pt, ref effect) == HResult.Ok;
                }
                return false;
            }
            catch(Exception) {
                // A thrown error gives false; effect keeps the last value the target set.
                return false;
            }
            finally {
                if(o != null) {
                    Marshal.ReleaseComObject(o);
                }
                // The folder is released on every path that got past the bind, after the target
                // object.
                Marshal.ReleaseComObject(shellFolder);
            }
        }

        public static bool CanDropTo(IDataObject dataObject, ShellItem target, int keyState, DragDropEffects allowedEffect, out DragDropEffects effect, bool fQueryOnly) {
            return dropDataObject(dataObject, target.PIDL, keyState, allowedEffect, out effect, fQueryOnly);
        }

        public static bool CanDropTo(IDataObject dataObject, ShellItem target, System.Windows.DragDropKeyStates keyState, DragDropEffects allowedEffect, out DragDropEffects effect, bool fQueryOnly) {
            return dropDataObject(dataObject, target.PIDL, (int)keyState, allowedEffect, out effect, fQueryOnly);
        }

        /// <summary>
        /// Whether the target would take the data with this effect.
        /// </summary>
        public static bool CanDropTo(IDataObject dataObject, ShellItem target, DragDropEffects effect) {
            // Only queries, with no keys held. True needs the target to accept and the taken
            // effect to overlap the asked one. Asking Move where the target would only Copy gives
            // false.
            return dropDataObject(dataObject, target.PIDL, 0, effect, out DragDropEffects actual, true) && (actual & effect) != 0;
        }

        public static void DoDragDrop(byte[] idl, IntPtr hwnd, DragDropEffects allowedEffects, bool fSelf) {
            DoDragDrop(new List<byte[]> { idl }, hwnd, allowedEffects);
        }

        public static void DoDragDrop(byte[] idl, DragDropEffects allowedEffects, bool fSelf) {
            DoDragDrop(new List<byte[]> { idl }, IntPtr.Zero, allowedEffects);
        }

        public static void DoDragDrop(ShellItem shellItem, DragDropEffects allowedEffects) {
            DoDragDrop(new List<byte[]> { shellItem.IDL }, IntPtr.Zero, allowedEffects);
        }

        /// <summary>
        /// The drag runs inside SHDoDragDrop and returns when the drop ends; the effect it reports
        /// is discarded. Lists that yield no data object start no drag. By default the owner window
        /// is zero and Copy, Move and Link are allowed.
        /// </summary>
        public static void DoDragDrop(List<byte[]> idls, IntPtr hwnd = default, DragDropEffects allowedEffects = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link) {
            IDataObject dataObject = CreateDataObject(idls);
            if(dataObject != null) {
                try {
                    PInvoke.SHDoDragDrop(hwnd, dataObject, null, allowedEffects, out DragDropEffects _);
                }
                finally {
                    // The data object is released once the drag is over.
                    Marshal.ReleaseComObject(dataObject);
                }
            }
        }

        #endregion

        #region Menus, properties and file operations

        /// <summary>
        /// The shell's context menu of the item, with the given commands of this program above
        /// it. Returns the chosen command of ours, ShellContextMenuInvoked when a shell verb ran,
        /// or UserCancelOrError. onShellInvoke runs before a shell verb.
        /// </summary>
        public static PopupMenuCommand PopUpContextMenu(ShellItem shellItem, Point pnt, ref IContextMenu2 contextMenu2, IntPtr hwnd, PopupMenuCommand[] commands, Action onShellInvoke) {
            // The parent folder builds the menu for the item's last ID and is released after the
            // menu closes. A failed bind counts as a cancel.
            if(!TryBindToParent(shellItem.PIDL, out IShellFolder shellFolder, out IntPtr pidlLast)) {
                return PopupMenuCommand.UserCancelOrError;
            }
            try {
                return PopUpContextMenuCore(shellFolder, new[] { pidlLast }, pnt, ref contextMenu2, hwnd, commands, onShellInvoke);
            }
            finally {
                Marshal.ReleaseComObject(shellFolder);
            }
        }

        public static PopupMenuCommand PopUpContextMenu(IList<byte[]> idls, Point pnt, ref IContextMenu2 contextMenu2, IntPtr hwnd) {
            // The first list decides the folder. When it is null or shorter than two bytes, no
            // menu is shown.
            if(idls == null || idls.Count == 0 || IsIDLNullOrEmpty(idls[0])) {
                return PopupMenuCommand.UserCancelOrError;
            }
            // Items of several folders can't share one shell menu, so only those in the folder
            // of the first one are taken.
            byte[] parent = ParentIDL(idls[0]);
            // A native copy of the parent, bound below and freed in finally.
            IntPtr pidlParent = CreateIDL(parent);
            // The first list always passes its own filter, so at least one item remains. Each kept
            // list gets a full native copy.
            var pidls = idls.Where(idl => !IsIDLNullOrEmpty(idl) && ParentIDL(idl).SequenceEqual(parent)).Select(idl => CreateIDL(idl)).ToList();
            IShellFolder shellFolder = GetFolder(pidlParent);
            try {
                // Each relative pointer is the full copy moved by the parent's length less its
                // 2-byte terminator, which is where the last item starts. For items of 10 and 12
                // bytes, the parent is 12 bytes and the pointer moves 10 bytes to the second item.
                // The pointers reach into the copies, so the copies are freed only after the menu
                // ends. No commands and no callback are passed, so only shell verbs appear.
                return shellFolder == null ? PopupMenuCommand.UserCancelOrError
                    : PopUpContextMenuCore(shellFolder, pidls.Select(p => p + parent.Length - 2).ToArray(), pnt, ref contextMenu2, hwnd, null, null);
            }
            finally {
                if(shellFolder != null) {
                    Marshal.ReleaseComObject(shellFolder);
                }
                PInvoke.CoTaskMemFree(pidlParent);
                pidls.ForEach(p => PInvoke.CoTaskMemFree(p));
            }
        }

        private static PopupMenuCommand PopUpContextMenuCore(IShellFolder shellFolder, IntPtr[] pidlsRelative, Point pnt, ref IContextMenu2 contextMenu2, IntPtr hwnd, PopupMenuCommand[] commands, Action onShellInvoke) {
            // Shell commands get ids 0x100 to 0xFFFF. This program's commands must therefore be
            // below 0x100 and nonzero, since 0 means nothing was chosen.
            const int ID_SHELL_FIRST = 0x100;
            uint reserved = 0;
            // An empty item array gives no menu.
            if(pidlsRelative.Length == 0 || shellFolder.GetUIObjectOf(hwnd, pidlsRelative.Length, pidlsRelative, COMGUIDS.IID_IContextMenu, ref reserved, out object o) != HResult.Ok) {
                return PopupMenuCommand.UserCancelOrError;
            }
            // The object must support IContextMenu2; one that supports only IContextMenu ends as a
            // cancel. The caller's variable holds it while the menu is open and is reset to null
            // afterwards.
            contextMenu2 = o as IContextMenu2;
            try {
                if(contextMenu2 == null) {
                    return PopupMenuCommand.UserCancelOrError;
                }
                using(var menu = new ContextMenu()) {
                    // Holding Shift adds the extended verbs, as a Shift right-click does.
                    uint flags = (uint)CMF.CMF_NORMAL | (Control.ModifierKeys.HasFlag(Keys.Shift) ? (uint)CMF.CMF_EXTENDEDVERBS : 0);
                    // The shell fills the empty menu from position 0, with ids starting at
                    // ID_SHELL_FIRST.
                    contextMenu2.QueryContextMenu(menu.Handle, 0, ID_SHELL_FIRST, 0xFFFF, flags);
                    if(commands != null && commands.Length > 0) {
                        for(int i = 0; i < commands.Length; i++) {
                            // Our commands go in at positions 0 to n-1, above the shell's items,
                            // each with its own enum value as its menu id. A separator follows at
                            // position n.
                            PInvoke.InsertMenu(menu.Handle, i, MenuFlags.BYPOSITION, (IntPtr)commands[i], MenuTextTable.Get(commands[i]));
                        }
                        PInvoke.InsertMenu(menu.Handle, commands.Length, MenuFlags.BYPOSITION | MenuFlags.SEPARATOR, IntPtr.Zero, null);
                    }
                    // RETURNCMD makes TrackPopupMenu return the chosen id instead of posting
                    // WM_COMMAND. The call blocks until the menu closes.
                    uint id = PInvoke.TrackPopupMenu(menu.Handle, (uint)TPM.RETURNCMD, pnt.X, pnt.Y, 0, hwnd, IntPtr.Zero);
                    if(id == 0) {
                        return PopupMenuCommand.UserCancelOrError;
                    }
                    // Ids below 0x100 are ours and come back unchanged, with nothing run.
                    if(id < ID_SHELL_FIRST) {
                        return (PopupMenuCommand)id;
                    }
                    onShellInvoke?.Invoke();
                    var cmi = new CMINVOKECOMMANDINFO();
                    cmi.cbSize = Marshal.SizeOf(cmi);
                    cmi.hwnd = hwnd;
                    // The verb is given as the command's offset from the first id, so id 0x105
                    // becomes 5.
                    cmi.lpVerb = (IntPtr)(id - ID_SHELL_FIRST);
                    cmi.nShow = 1; // SW_SHOWNORMAL
                    contextMenu2.InvokeCommand(ref cmi);
                    return PopupMenuCommand.ShellContextMenuInvoked;
                }
            }
            finally {
                if(contextMenu2 != null) {
                    // Released and cleared for the caller once the menu is done, whatever was
                    // chosen.
                    Marshal.ReleaseComObject(contextMenu2);
                    contextMenu2 = null;
                }
                else if(o != null) {
                    // An object that was not an IContextMenu2 is released through o.
                    Marshal.ReleaseComObject(o);
                }
            }
        }

        public static void ShowProperties(byte[] idl, IntPtr hwnd) {
            ShowProperties(new List<ItemIDList> { (ItemIDList)idl }, hwnd);
        }

        public static void ShowProperties(IList<ItemIDList> idls, IntPtr hwnd) {
            // One data object covers all the lists, so a single properties dialog shows them
            // together. Invalid lists are dropped, and when none are left nothing is shown.
            IDataObject dataObject = CreateDataObject(idls.Select(idl => (byte[])idl));
            if(dataObject != null) {
                SHMultiFileProperties(dataObject, 0);
            }
        }

        public static void ShowProperties(IShellItemArray shellItemArray, IntPtr hwnd) {
            // The array's data object goes to the same multi-item properties call; a null result
            // shows nothing.
            IDataObject dataObject = shellItemArray.ToDataObject();
            if(dataObject != null) {
                SHMultiFileProperties(dataObject, 0);
            }
        }

        public static IFileOperation CreateFileOperation() {
            // An in-process FileOperation object; null when it can't be made or is not an
            // IFileOperation.
            return PInvoke.CoCreateInstance(COMGUIDS.CLSID_FileOperation, IntPtr.Zero, CLSCTX.INPROC_SERVER, COMGUIDS.IID_IFileOperation, out object o) == HResult.Ok
                ? o as IFileOperation : null;
        }

        /// <summary>
        /// Renames the item through the shell (undoable); with fRenameOnCollision an existing
        /// name gets a number. The sink holds the renamed item afterwards.
        /// </summary>
        public static bool Rename(byte[] idl, string newName, IntPtr hwnd, FileOperationProgressSink sink, bool fRenameOnCollision) {
            IFileOperation fileOperation = CreateFileOperation();
            if(fileOperation == null) {
                return false;
            }
            try {
                // ShellItem(idl, false) supplies the IShellItem to rename and is disposed when the
                // using ends, after the operation has run.
                using(var si = new ShellItem(idl, false)) {
                    IShellItem item = si.ComObject;
                    if(item == null) {
                        return false;
                    }
                    fileOperation.SetOwnerWindow(hwnd);
                    // fRenameOnCollision picks whether a taken name gets a number or asks for
                    // confirmation.
                    fileOperation.SetOperationFlags(FileRenamer.MakeOperationFlags(fRenameOnCollision ? FileOperationCollision.Rename : FileOperationCollision.Confirm));
                    // The sink is advised before the operation runs, so it sees the progress and
                    // the result. Unadvise in finally runs even when a later step throws.
                    fileOperation.Advise(sink, out int cookie);
                    try {
                        // RenameItem only queues the rename and PerformOperations runs it. Success
                        // needs both calls to succeed and the sink's Failure to be 0.
                        return MCR.SUCCEEDED(fileOperation.RenameItem(item, newName, null)) && MCR.SUCCEEDED(fileOperation.PerformOperations()) && sink.Failure == 0;
                    }
                    finally {
                        fileOperation.Unadvise(cookie);
                    }
                }
            }
            finally {
                Marshal.ReleaseComObject(fileOperation);
            }
        }

        /// <summary>
        /// Makes a new folder (or text file) with the default name in the folder, and selects it
        /// in the view when one is given. Returns the new item's ID list, which the caller frees.
        /// </summary>
        public static IntPtr CreateNewItem(IShellBrowser shellBrowser, ShellItem folder, bool fFolder, IntPtr hwnd, string name = null) {
            // Only a folder with a file system path can take the new item; any other folder gives
            // zero.
            if(!folder.HasPath) {
                return IntPtr.Zero;
            }
            string baseName = string.IsNullOrEmpty(name) ? MakeNewItemName(fFolder ? FileItemType.Folder : FileItemType.TextFile) : name;
            string path = Path.Combine(folder.Path, baseName);
            // A file or a folder with the name both count as taken. With "New folder" and "New
            // folder (2)" taken, the loop tries (2), then (3), and makes "New folder (3)". "New
            // Text Document.txt" becomes "New Text Document (2).txt".
            for(int i = 2; File.Exists(path) || Directory.Exists(path); i++) {
                path = Path.Combine(folder.Path, Path.GetFileNameWithoutExtension(baseName) + " (" + i + ")" + Path.GetExtension(baseName));
            }
            try {
                if(fFolder) {
                    Directory.CreateDirectory(path);
                }
                else {
                    // File.Create opens the new empty file, and disposing it closes the file at
                    // once.
                    File.Create(path).Dispose();
                }
            }
            catch(Exception) {
                // Any failure, such as a denied write, plays the Hand sound and gives zero.
                SystemSounds.Hand.Play();
                return IntPtr.Zero;
            }
            // The created path is parsed back into a list. If parsing fails, nothing is selected
            // and zero comes back.
            byte[] idl = GetIDLData(path);
            if(shellBrowser != null && idl != null) {
                shellBrowser.TrySetSelection(new List<byte[]> { idl }, idl);
            }
            return CreateIDL(idl);
        }

        /// <summary>
        /// Puts a shortcut to the target into the folder.
        /// </summary>
        public static void CreateShortcut(ShellItem target, ShellItem folder) {
            // A folder without a path, or a target that is not available, means no shortcut is
            // made.
            if(!folder.HasPath || !target.Available) {
                return;
            }
            // A shell link object that takes the target's ID list and is saved as the .lnk file.
            object link = Activator.CreateInstance(Type.GetTypeFromCLSID(COMGUIDS.CLSID_ShellLink));
            try {
                ((IShellLinkW)link).SetIDList(target.PIDL);
                // ':' and '\' can't appear in a file name, so they become '_': a display name
                // "Data (D:)" gives "Data (D_).lnk". A null display name gives "Shortcut".
                string name = (target.DisplayName ?? "Shortcut").Replace(':', '_').Replace('\\', '_');
                string path = Path.Combine(folder.Path, name + ".lnk");
                // Only existing files are checked, so the second shortcut becomes "name (2).lnk".
                for(int i = 2; File.Exists(path); i++) {
                    path = Path.Combine(folder.Path, name + " (" + i + ").lnk");
                }
                ((IPersistFile)link).Save(path, true);
            }
            finally {
                // The link object is released even when saving throws; the exception still reaches
                // the caller.
                Marshal.ReleaseComObject(link);
            }
        }

        public static void CreateShortcutFromSelection(IShellView shellView) {
            // Shortcuts go into the view's current folder. Each selected item is disposed right
            // after its shortcut is made.
            List<ShellItem> selection = shellView.GetSelection();
            using(var folder = new ShellItem(shellView.GetCurFolder(), true)) {
                foreach(ShellItem item in selection) {
                    using(item) {
                        CreateShortcut(item, folder);
                    }
                }
            }
        }

        #endregion

        #region Local declarations

        /// <summary>
        /// Only the members used here carry real signatures. The parameterless void members keep
        /// their vtable slots in order, so that Resolve lands on the right slot, and they are not
        /// called. PreserveSig members return their HRESULT instead of throwing.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214F9-0000-0000-C000-000000000046")]
        private interface IShellLinkW {
            [PreserveSig]
            int GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cch, IntPtr pfd, int fFlags);
            [PreserveSig]
            int GetIDList(out IntPtr ppidl);
            [PreserveSig]
            int SetIDList(IntPtr pidl);
            void GetDescription();
            void SetDescription();
            void GetWorkingDirectory();
            void SetWorkingDirectory();
            void GetArguments();
            void SetArguments();
            void GetHotkey();
            void SetHotkey();
            void GetShowCmd();
            void SetShowCmd();
            void GetIconLocation();
            void SetIconLocation();
            void SetRelativePath();
            [PreserveSig]
            int Resolve(IntPtr hwnd, int fFlags);
        }

        /// <summary>
        /// Shows one properties dialog for every item in the data object; dwFlags is 0 here.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern int SHMultiFileProperties(IDataObject pdtobj, int dwFlags);

        /// <summary>
        /// Returns a list the caller frees, or zero on failure.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHSimpleIDListFromPath(string pszPath);

        /// <summary>
        /// Writes the formatted size into pszBuf, at most cchBuf characters.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr StrFormatByteSizeW(long qdw, StringBuilder pszBuf, int cchBuf);

        #endregion
    }
}
