/*
 * Extension methods over the Windows Shell COM interfaces for reading and changing what a folder
 * window shows, and for moving shell items in and out of data objects. They cover an
 * IShellFolder's folder and names, an IShellView or IFolderView's selection, sort columns and
 * column widths, an IShellBrowser's active view, IShellItem arrays and IDataObject clipboard
 * formats. Most methods follow one pattern: cast to the needed interface with `is`, call it, and
 * report success as an HResult or bool. Intermediate COM objects are released and CoTaskMem PIDLs
 * are freed in finally blocks, while returned PIDLs, COM objects and ShellItems go to the caller.
 * The selection readers and TrySetSelection build on the IFolderView helpers in the middle region,
 * and ToShellItemArray chains through ExtractToPaths, Extract and GetDataEx.
 */
#pragma warning disable IDE0060

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Text;
using PritaNix.Interop;
using COMTYMED = System.Runtime.InteropServices.ComTypes.TYMED;

namespace PritaNix
{
    internal static class ComExtensionMethods
    {
        /// <summary>
        /// Succeeds only when the folder also implements IPersistFolder2 and reports a non-null
        /// PIDL; an Ok result with a Zero PIDL still counts as Fail. On Ok the caller owns the
        /// absolute folder PIDL and frees it with CoTaskMemFree.
        /// </summary>
        public static int GetCurFolder(this IShellFolder shellFolder, out IntPtr pidl) {
            pidl = IntPtr.Zero;
            // A folder that lacks IPersistFolder2 gets Fail with pidl left at Zero.
            if(shellFolder is IPersistFolder2 pf2) {
                if(pf2.GetCurFolder(out pidl) == HResult.Ok && pidl != IntPtr.Zero) {
                    return HResult.Ok;
                }
            }
            return HResult.Fail;

        }

        /// <summary>
        /// Asks the folder for a STRRET, then converts it into a MAX_PATH-sized buffer, so a longer
        /// name comes back cut to the buffer size. On failure str is null and the result is Fail.
        /// </summary>
        public static int GetDisplayNameOf(this IShellFolder shellFolder, IntPtr pidl, SHGDNF uFlags, out string str) {
            var sb = new StringBuilder(PInvoke.MAX_PATH);
            if(shellFolder.GetDisplayNameOf(pidl, uFlags, out var strret) == HResult.Ok) {
                // StrRetToBuf also frees any string the shell allocated inside the STRRET, so the
                // STRRET must not be read after this call.
                PInvoke.StrRetToBuf(ref strret, pidl, sb, sb.Capacity);
                str = sb.ToString();
                return HResult.Ok;
            }
            str = null;
            return HResult.Fail;
        }

        /// <summary>
        /// Requests an IDataObject for the given child PIDLs, which are relative to this folder,
        /// with no owner window. On true the caller owns ppv and must release it.
        /// </summary>
        public static bool GetDataObjectOf(this IShellFolder shellFolder, IntPtr[] apidl, out IDataObject ppv) {
            ppv = null;
            var reserved = 0U;
            if(MCR.SUCCEEDED(shellFolder.GetUIObjectOf(IntPtr.Zero, apidl.Length, apidl,
                COMGUIDS.IID_IDataObject, ref reserved, out var ret))) {
                // A result that is not an IDataObject is released right away so it does not leak,
                // and the method returns false.
                if(ret is IDataObject dataObj) {
                    ppv = dataObj;
                    return true;
                }
                else if(ret != null) {
                    QMarshal.ReleaseComObject(ret);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the raw object for any interface id, or null. Only an exact Ok counts, so other
        /// success codes also give null. The caller casts and releases the result.
        /// </summary>
        public static object GetUIObjectOf(this IShellFolder shellFolder, IntPtr[] apidl, Guid riid) {
            var reserved = 0U;
            if(shellFolder.GetUIObjectOf(IntPtr.Zero, apidl.Length, apidl, riid, ref reserved, out var ret) == HResult.Ok) {
                return ret;
            }
            return null;
        }

        /// <summary>
        /// Builds a ShellItem for each selected item by pairing the view's absolute folder PIDL
        /// with each child PIDL from the selection enumerator. When fGetFocused is set it also
        /// builds the focused item, whether or not that item is selected. Any exception is
        /// swallowed and the items gathered so far are returned. The caller owns and disposes every
        /// returned ShellItem.
        /// </summary>
        public static List<ShellItem> GetSelection(this IShellView shellView, out ShellItem siFocused, bool fGetFocused = true) {
            siFocused = null;
            var list = new List<ShellItem>();
            IEnumIDList eidl = null;
            var pidl = IntPtr.Zero;
            try {
                // The folder PIDL is owned here and freed in the finally block. A view that is not
                // an IFolderView, or has no folder, gives an empty list.
                if(shellView is IFolderView fv && MCR.SUCCEEDED(fv.GetCurFolder(out pidl))) {
                    if(fGetFocused) {
                        var pidlItem = IntPtr.Zero;
                        // The focused item is found as an index, and Item turns that index into a
                        // child PIDL that this method must free.
                        if(MCR.SUCCEEDED(fv.GetFocusedItem(out var index)) &&
                            MCR.SUCCEEDED(fv.Item(index, out pidlItem)) && pidlItem != IntPtr.Zero) {
                            siFocused = new ShellItem(pidl, pidlItem);
                            // The child PIDL is freed right after the ShellItem is built, so it is
                            // not used again after this line.
                            PInvoke.CoTaskMemFree(pidlItem);
                        }
                    }
                    // The selection is enumerated through the helper GetEnumIDList, which requests
                    // IEnumIDList from IFolderView.Items.
                    if(fv.GetEnumIDList(SVGIO.SELECTION, out eidl) == HResult.Ok) {
                        // Fetches one PIDL per call. The loop stops on any result other than Ok,
                        // which includes the end of the list.
                        while(eidl.Next(1, out var ptr, out _) == HResult.Ok) {
                            if(ptr != IntPtr.Zero) {
                                list.Add(new ShellItem(pidl, ptr));
                                // Each enumerated PIDL belongs to this method and is freed once
                                // its ShellItem exists.
                                PInvoke.CoTaskMemFree(ptr);
                            }
                        }
                    }
                }
            }
            catch(Exception) { }
            finally {
                // The enumerator and the folder PIDL are released here on every path, including
                // after a swallowed exception.
                if(eidl != null) {
                    Marshal.ReleaseComObject(eidl);
                }
                if(pidl != IntPtr.Zero) {
                    PInvoke.CoTaskMemFree(pidl);
                }
            }
            return list;
        }

        /// <summary>
        /// Skips the focused-item lookup, so only selected items are returned.
        /// </summary>
        public static List<ShellItem> GetSelection(this IShellView shellView) {
            return shellView.GetSelection(out _, false);
        }

        /// <summary>
        /// The selection of the browser's active view and that view's folder. With fFocusedIfNone
        /// and nothing selected, the focused item stands in. False, with nothing to dispose, when
        /// there is no view or no item; otherwise the caller disposes the items and the folder.
        /// </summary>
        public static bool TryGetSelection(this IShellBrowser shellBrowser, out List<ShellItem> selection, out ShellItem folder, bool fFocusedIfNone) {
            // Both outs start null, so every false return leaves nothing to dispose.
            selection = null;
            folder = null;
            IShellView shellView = null;
            try {
                // The view must also be an IFolderView, because the folder ShellItem below is
                // built from it.
                if(MCR.SUCCEEDED(shellBrowser.QueryActiveShellView(out shellView)) && shellView is IFolderView fv) {
                    // The focused item is only requested when fFocusedIfNone is set. Otherwise
                    // focused stays null.
                    var list = shellView.GetSelection(out var focused, fFocusedIfNone);
                    // The focused item is used only when nothing is selected. In every other case
                    // it is disposed so it does not leak. For example, with two selected items and
                    // a focused one, the list keeps the two and the focused ShellItem is disposed.
                    if(list.Count == 0 && focused != null) {
                        list.Add(focused);
                    }
                    else {
                        focused?.Dispose();
                    }
                    // An empty list returns false without being handed out, so the caller has
                    // nothing to dispose.
                    if(list.Count > 0) {
                        selection = list;
                        folder = new ShellItem(fv);
                        return true;
                    }
                }
            }
            finally {
                // The view is released even on success, because the caller only receives
                // ShellItems and not the view.
                if(shellView != null) {
                    Marshal.ReleaseComObject(shellView);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns each selected item's PIDL as bytes. With fAbsolute the bytes are the full PIDL
        /// built from folder plus child; without it they are the child PIDL alone. Null or empty ID
        /// lists are skipped. The focused item is reported whether or not it is selected.
        /// </summary>
        public static List<byte[]> GetSelectionIDL(this IShellView shellView, out byte[] focused, bool fAbsolute = true) {
            focused = null;
            var list = new List<byte[]>();
            IEnumIDList eidl = null;
            var pidl = IntPtr.Zero;
            try {
                // With fAbsolute false the short-circuit skips GetCurFolder, so pidl stays Zero
                // and the finally block frees nothing.
                if(shellView is IFolderView fv && (!fAbsolute || MCR.SUCCEEDED(fv.GetCurFolder(out pidl)))) {
                    var pidlItem = IntPtr.Zero;
                    if(MCR.SUCCEEDED(fv.GetFocusedItem(out var index)) &&
                        MCR.SUCCEEDED(fv.Item(index, out pidlItem)) && pidlItem != IntPtr.Zero) {
                        if(fAbsolute) {
                            using(var si = new ShellItem(pidl, pidlItem)) {
                                // The IDL bytes are read before the temporary ShellItem is
                                // disposed at the end of the using block.
                                focused = si.IDL;
                            }
                        }
                        else {
                            // In relative mode the child PIDL is copied into a managed array
                            // before it is freed below.
                            focused = pidlItem.GetIDLData();
                        }
                        PInvoke.CoTaskMemFree(pidlItem);
                    }
                    if(fv.GetEnumIDList(SVGIO.SELECTION, out eidl) == HResult.Ok) {
                        while(eidl.Next(1, out var ptr, out _) == HResult.Ok) {
                            if(ptr != IntPtr.Zero) {
                                // This inner try/finally frees each enumerated PIDL even if
                                // building the ShellItem throws, before the outer catch swallows
                                // the exception.
                                try {
                                    if(fAbsolute) {
                                        using(var si = new ShellItem(pidl, ptr)) {
                                            if(!si.IDL.IsIDLNullOrEmpty()) {
                                                list.Add(si.IDL);
                                            }
                                        }
                                    }
                                    else {
                                        var idl = ptr.GetIDLData();
                                        if(!idl.IsIDLNullOrEmpty()) {
                                            list.Add(idl);
                                        }
                                    }
                                }
                                finally {
                                    PInvoke.CoTaskMemFree(ptr);
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception) { }
            finally {
                if(eidl != null) {
                    Marshal.ReleaseComObject(eidl);
                }
                if(pidl != IntPtr.Zero) {
                    PInvoke.CoTaskMemFree(pidl);
                }
            }
            return list;
        }

        /// <summary>
        /// Same as the two-argument overload, and also reports the view's selection-mark item as an
        /// ItemIDList. It is absolute or relative on the same fAbsolute rule as the focused bytes.
        /// </summary>
        public static List<byte[]> GetSelectionIDL(this IShellView shellView, out byte[] focused, out ItemIDList selectionMark, bool fAbsolute = true) {
            focused = null;
            selectionMark = null;
            var list = new List<byte[]>();
            IEnumIDList eidl = null;
            var pidl = IntPtr.Zero;
            try {
                if(shellView is IFolderView fv && (!fAbsolute || MCR.SUCCEEDED(fv.GetCurFolder(out pidl)))) {
                    var pidlItem = IntPtr.Zero;
                    if(MCR.SUCCEEDED(fv.GetFocusedItem(out var index)) &&
                        MCR.SUCCEEDED(fv.Item(index, out pidlItem)) && pidlItem != IntPtr.Zero) {
                        if(fAbsolute) {
                            using(var si = new ShellItem(pidl, pidlItem)) {
                                focused = si.IDL;
                            }
                        }
                        else {
                            focused = pidlItem.GetIDLData();
                        }
                        PInvoke.CoTaskMemFree(pidlItem);
                    }

                    // pidlItem is reset so the mark lookup starts clean after the focused PIDL was
                    // freed. The index variable is reused for the mark's index.
                    pidlItem = IntPtr.Zero;
                    if(MCR.SUCCEEDED(fv.GetSelectionMarkedItem(out index)) &&
                        MCR.SUCCEEDED(fv.Item(index, out pidlItem)) && pidlItem != IntPtr.Zero) {
                        if(fAbsolute) {
                            using(var si = new ShellItem(pidl, pidlItem)) {
                                selectionMark = si.ItemIDList;
                            }
                        }
                        else {
                            // In relative mode the copied child bytes are converted to an
                            // ItemIDList through its explicit conversion.
                            selectionMark = (ItemIDList)pidlItem.GetIDLData();
                        }
                        PInvoke.CoTaskMemFree(pidlItem);
                    }

                    if(fv.GetEnumIDList(SVGIO.SELECTION, out eidl) == HResult.Ok) {
                        while(eidl.Next(1, out var ptr, out _) == HResult.Ok) {
                            if(ptr != IntPtr.Zero) {
                                try {
                                    if(fAbsolute) {
                                        using(var si = new ShellItem(pidl, ptr)) {
                                            // Items whose absolute IDL is null or empty are left
                                            // out of the result.
                                            if(!si.IDL.IsIDLNullOrEmpty()) {
                                                list.Add(si.IDL);
                                            }
                                        }
                                    }
                                    else {
                                        var idl = ptr.GetIDLData();
                                        if(!idl.IsIDLNullOrEmpty()) {
                                            list.Add(idl);
                                        }
                                    }
                                }
                                finally {
                                    // Frees each enumerated PIDL whether or not its bytes were
                                    // added.
                                    PInvoke.CoTaskMemFree(ptr);
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception) { }
            finally {
                if(eidl != null) {
                    Marshal.ReleaseComObject(eidl);
                }
                if(pidl != IntPtr.Zero) {
                    PInvoke.CoTaskMemFree(pidl);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the selection as ItemIDList values instead of byte arrays. predicateAbs filters
        /// items, but it runs only in absolute mode because only that path builds a ShellItem. A
        /// null predicate accepts every item whose ItemIDList is available.
        /// </summary>
        public static IList<ItemIDList> GetSelectionIDL(this IShellView shellView, out ItemIDList focused, bool fAbsolute = true, Predicate<ShellItem> predicateAbs = null) {
            focused = null;
            var list = new List<ItemIDList>();
            IEnumIDList eidl = null;
            var pidl = IntPtr.Zero;
            try {
                if(shellView is IFolderView fv && (!fAbsolute || MCR.SUCCEEDED(fv.GetCurFolder(out pidl)))) {
                    var pidlItem = IntPtr.Zero;
                    if(MCR.SUCCEEDED(fv.GetFocusedItem(out var index)) &&
                        MCR.SUCCEEDED(fv.Item(index, out pidlItem)) && pidlItem != IntPtr.Zero) {
                        if(fAbsolute) {
                            using(var si = new ShellItem(pidl, pidlItem)) {
                                // The ShellItem is converted to an ItemIDList before the using
                                // block disposes it.
                                focused = (ItemIDList)si;
                            }
                        }
                        else {
                            focused = (ItemIDList)pidlItem.GetIDLData();
                        }
                        PInvoke.CoTaskMemFree(pidlItem);
                    }

                    if(fv.GetEnumIDList(SVGIO.SELECTION, out eidl) == HResult.Ok) {
                        while(eidl.Next(1, out var ptr, out _) == HResult.Ok) {
                            if(ptr != IntPtr.Zero) {
                                try {
                                    if(fAbsolute) {
                                        using(var si = new ShellItem(pidl, ptr)) {
                                            // Items without an available ItemIDList are skipped
                                            // before the predicate is called, so the predicate
                                            // only sees usable items.
                                            if(si.ItemIDListAvailable && (predicateAbs == null || predicateAbs(si))) {
                                                list.Add((ItemIDList)si);
                                            }
                                        }
                                    }
                                    else {
                                        // In relative mode the filter is only the null-or-empty
                                        // check on the copied child bytes.
                                        var idl = ptr.GetIDLData();
                                        if(!idl.IsIDLNullOrEmpty()) {
                                            list.Add((ItemIDList)idl);
                                        }
                                    }
                                }
                                finally {
                                    PInvoke.CoTaskMemFree(ptr);
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception) { }
            finally {
                if(eidl != null) {
                    Marshal.ReleaseComObject(eidl);
                }
                if(pidl != IntPtr.Zero) {
                    PInvoke.CoTaskMemFree(pidl);
                }
            }
            return list;
        }

        public static IShellItemArray GetSelectionArray(this IShellView shellView) {
            IShellItemArray result = null;
            // Returns null when the view is not an IFolderView. The HResult is ignored here
            // because GetShellItemArray sets its out value to null before it can fail.
            if(shellView is IFolderView fv) {
                fv.GetShellItemArray(SVGIO.SELECTION, out result);
            }
            return result;
        }

        /// <summary>
        /// 現在のフォルダーのPIDLを取得します。戻り値はCoTaskMemFreeで開放してください。
        /// </summary>
        public static IntPtr GetCurFolder(this IShellView shellView) {
            // Returns Zero for a view that is not an IFolderView. The lookup's result code is not
            // checked, so the caller should test for Zero before use.
            if(shellView is IFolderView fv) {
                fv.GetCurFolder(out var retVal);
                return retVal;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// 名前またはインデックスで指定した項目をソートします。
        /// </summary>
        public static void Sort(this IShellView shellView, string strColumn, int direction = 0) {

            // strColumn is tried first as a number, meaning an index into the visible columns.
            // Otherwise it is parsed as a property key by ShellUtils.TryGetPropertyKey. For
            // example, "2" with five visible columns sorts by the third visible column's key.
            if(shellView != null) {
                if(int.TryParse(strColumn, out var arrayIndex)) {
                    // 列番号
                    if(shellView is IColumnManager cm) {
                        cm.GetColumnCount(CM_ENUM_FLAGS.VISIBLE, out var retVal);
                        // The bounds check keeps the index inside the visible range. It also skips
                        // the stackalloc when the view reports no visible columns, since no index
                        // can pass.
                        if(-1 < arrayIndex && retVal > arrayIndex) {
                            unsafe {
                                // The stack buffer is sized to the visible column count and
                                // receives their property keys in display order.
                                var array = stackalloc PROPERTYKEY[retVal];
                                if(MCR.SUCCEEDED(cm.GetColumns(CM_ENUM_FLAGS.VISIBLE, array, retVal))) {
                                    SortCore(shellView, array[arrayIndex], direction);
                                }
                            }
                        }
                    }
                }
                else {
                    // PROPERTYKEY
                    if(ShellUtils.TryGetPropertyKey(strColumn, out var propKey)) {
                        // A key given by name is used even if that column is not visible.
                        SortCore(shellView, propKey, direction);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the current sort columns and compares each key by fmtid and pid. If the key is
        /// already sorted in the asked direction, nothing changes. If it is there with another
        /// direction, that entry is reversed and the other sort columns stay in place. If it is
        /// absent, the whole sort is replaced by this one column. Nothing happens when the view is
        /// not an IFolderView2 or the columns cannot be read.
        /// </summary>
        private static void SortCore(IShellView shellView, PROPERTYKEY propKey, int direction) {

            if(shellView is IFolderView2 fv2 && MCR.SUCCEEDED(GetSortColumns(fv2, out var columns))) {
                var flag = false;
                for(var i = 0; i < columns.Length; i++) {
                    if(columns[i].propkey.fmtid == propKey.fmtid && columns[i].propkey.pid == propKey.pid) {
                        // The direction is compared as an int with the caller's value, and any
                        // mismatch goes to Reverse instead of setting the requested value.
                        if((int)columns[i].direction == direction) {
                            return;
                        }
                        else {
                            columns[i].Reverse();
                            flag = true;
                            break;
                        }
                    }
                }
                if(!flag) {
                    // A new sort column turns a direction of 0 into 1, and any other value is cast
                    // through unchanged. For example, Sort("2") on an unsorted column sets one
                    // column with direction 1.
                    columns = new SORTCOLUMN { propkey = propKey, direction = (SORTDIRECTION)(direction == 0 ? 1 : direction) }.AsArray();
                }
                fv2.SetSortColumns(columns);
            }
        }

        /// <summary>
        /// 現在ソートに使われている項目を取得します。
        /// </summary>
        /// <param name="nameType">モデル名か表示名か訳された名前(COMGUIDS.SortColumnCSIDL)か</param>
        public static string GetSortString(this IShellView shellView, int nameType) {
            // Only the first sort column is looked at. With no sort columns, or when the view is
            // not an IFolderView2, the result is null.
            if(shellView is IFolderView2 fv2 && MCR.SUCCEEDED(fv2.GetSortColumns(out var sortColumns)) && sortColumns.Length > 0) {
                // nameType 2 returns the sort column's position among the visible columns as a
                // string. It returns null if that column is not visible.
                if(nameType == 2) {
                    // 列番号
                    if(shellView is IColumnManager cm) {
                        // The visible keys are fetched into a stack buffer and compared in order,
                        // so the first identical key gives the index.
                        cm.GetColumnCount(CM_ENUM_FLAGS.VISIBLE, out var count);
                        unsafe {
                            var array = stackalloc PROPERTYKEY[count];
                            if(MCR.SUCCEEDED(cm.GetColumns(CM_ENUM_FLAGS.VISIBLE, array, count))) {
                                for(var i = 0; i < count; i++) {
                                    if(array[i].IsIdentical(ref sortColumns[0].propkey)) {
                                        return i.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
                else {
                    object ppv = null;
                    try {
                        // The property description is looked up from the sort key. It is released
                        // in the finally block once the name is copied.
                        if(MCR.SUCCEEDED(PInvoke.PSGetPropertyDescription(ref sortColumns[0].propkey, COMGUIDS.IID_IPropertyDescription, out ppv))) {
                            if(ppv is IPropertyDescription pDesc) {
                                // nameType 0 asks for the display name, and every other value
                                // except 2 asks for the canonical name.
                                if(nameType == 0) {
                                    pDesc.GetDisplayName(out var pRet);
                                    if(pRet != IntPtr.Zero) {
                                        try {
                                            // The shell-allocated string is copied into a managed
                                            // string before the finally block frees it with
                                            // CoTaskMemFree.
                                            return Marshal.PtrToStringUni(pRet);
                                        }
                                        finally {
                                            PInvoke.CoTaskMemFree(pRet);
                                        }
                                    }
                                }
                                else {
                                    pDesc.GetCanonicalName(out var pRet);
                                    if(pRet != IntPtr.Zero) {
                                        try {
                                            return Marshal.PtrToStringUni(pRet);
                                        }
                                        finally {
                                            PInvoke.CoTaskMemFree(pRet);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally {
                        if(ppv != null) {
                            Marshal.ReleaseComObject(ppv);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 名前またはインデックスで指定した項目の列幅を取得します。
        /// </summary>
        public static int GetColumnWidth(this IShellView shellView, string strColumn) {
            // Returns a column's width, or 0 when the view is not an IColumnManager, the column is
            // not found, or the lookup fails. Only the width field is requested through the mask.
            if(shellView != null && shellView is IColumnManager cm) {
                var cmci = new CM_COLUMNINFO();
                cmci.cbSize = Marshal.SizeOf(cmci);
                cmci.dwMask = CM_MASK.CM_MASK_WIDTH;
                // A numeric strColumn is an index into the visible columns. Any other text is
                // parsed as a property key.
                if(int.TryParse(strColumn, out var arrayIndex)) {
                    // 列番号
                    cm.GetColumnCount(CM_ENUM_FLAGS.VISIBLE, out var retVal);
                    // The bounds check runs before stackalloc so the index can be used in the
                    // buffer.
                    if(-1 < arrayIndex && arrayIndex < retVal) {
                        unsafe {
                            var array = stackalloc PROPERTYKEY[retVal];
                            if(MCR.SUCCEEDED(cm.GetColumns(CM_ENUM_FLAGS.VISIBLE, array, retVal))) {
                                // The loop stops at the matching index, so it works like direct
                                // indexing into the key buffer.
                                for(var i = 0; i < retVal; i++) {
                                    if(arrayIndex == i) {
                                        if(!MCR.SUCCEEDED(cm.GetColumnInfo(&array[i], ref cmci))) {
                                            // A failed GetColumnInfo ends the loop, and the method
                                            // returns 0.
                                            break;
                                        }
                                        return cmci.uWidth;
                                    }
                                }
                            }
                        }
                    }
                }
                else {
                    if(ShellUtils.TryGetPropertyKey(strColumn, out var key)) {
                        unsafe {
                            // GetColumnInfo takes a pointer to the key, so the parsed key is
                            // copied into a one-element stack buffer.
                            var array = stackalloc PROPERTYKEY[1];
                            *array = key;
                            if(MCR.SUCCEEDED(cm.GetColumnInfo(array, ref cmci))) {
                                return cmci.uWidth;
                            }
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// 名前またはインデックスで指定した項目の列幅を設定します。
        /// </summary>
        public static void SetColumnWidth(this IShellView shellView, string strColumn, int width) {
            // Widths from -2 upward are passed to the shell as given. Anything below -2 is
            // ignored, as is a view without IColumnManager.
            if(shellView != null && width > -3 && shellView is IColumnManager cm) {
                var cmci = new CM_COLUMNINFO();
                cmci.cbSize = Marshal.SizeOf(cmci);
                cmci.dwMask = CM_MASK.CM_MASK_WIDTH;
                cmci.uWidth = width;
                if(int.TryParse(strColumn, out var arrayIndex)) {
                    // An index of -1 means every visible column. Indexes of -2 and below change
                    // nothing.
                    if(arrayIndex > -2) {
                        // 列番号
                        cm.GetColumnCount(CM_ENUM_FLAGS.VISIBLE, out var retVal);
                        // && binds before ||, so the test reads as (all columns and at least one
                        // exists) or (index below the count). For example, with four visible
                        // columns, "-1" sets all four, "3" sets only the fourth and "4" sets none.
                        if(arrayIndex == -1 && retVal > 0 || retVal > arrayIndex) {
                            unsafe {
                                var array = stackalloc PROPERTYKEY[retVal];
                                if(MCR.SUCCEEDED(cm.GetColumns(CM_ENUM_FLAGS.VISIBLE, array, retVal))) {
                                    for(var i = 0; i < retVal; i++) {
                                        if(arrayIndex == -1 || arrayIndex == i) {
                                            // The result of SetColumnInfo is not checked, so a
                                            // column that refuses the width is skipped silently.
                                            cm.SetColumnInfo(&array[i], ref cmci);
                                            // A single index stops after its one column, while -1
                                            // goes on through every visible column.
                                            if(arrayIndex != -1) {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else {
                    if(ShellUtils.TryGetPropertyKey(strColumn, out var key)) {
                        unsafe {
                            var array = stackalloc PROPERTYKEY[1];
                            *array = key;
                            // A key given by name is applied directly, whether or not that column
                            // is currently visible.
                            cm.SetColumnInfo(array, ref cmci);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 切り取り処理のエフェクトを有効にします。
        /// </summary>
        public static void SetCutEffect(this IShellView sv) {
            try {
                if(sv is IShellFolderView sfv) {
                    // Asks an IShellFolderView to show its items as cut. A view without that
                    // interface, or one that throws, is left as it is.
                    sfv.SetClipboard(true);
                }
            }
            catch { }
        }

        #region IFolderView, IFolderView2

        /// <summary>
        /// Gets the view's folder as IPersistFolder2 and reads its absolute PIDL. Ok needs every
        /// step to succeed and a non-null PIDL. The intermediate folder object is always released,
        /// and on Ok the caller frees the PIDL.
        /// </summary>
        public static int GetCurFolder(this IFolderView folderView, out IntPtr pidl) {
            pidl = IntPtr.Zero;
            object ret = null;
            try {
                if(folderView.GetFolder(COMGUIDS.IID_IPersistFolder2, out ret) == HResult.Ok &&
                    ret is IPersistFolder2 pf2 && pf2.GetCurFolder(out pidl) == HResult.Ok && pidl != IntPtr.Zero) {
                    return HResult.Ok;
                }
            }
            finally {
                if(ret != null) {
                    Marshal.ReleaseComObject(ret);
                }
            }
            return HResult.Fail;
        }

        /// <summary>
        /// The lookup's result is not checked, so the ShellItem is built from whatever PIDL it
        /// leaves, including Zero.
        /// </summary>
        public static ShellItem GetCurFolder(this IFolderView folderView) {
            var pidl = IntPtr.Zero;
            folderView.GetCurFolder(out pidl);
            return new ShellItem(pidl, true);
        }

        /// <summary>
        /// Gets the view's folder as IShellFolder. An object of another type is released and the
        /// result is Fail. On Ok the caller owns and releases shellFolder.
        /// </summary>
        public static int GetShellFolder(this IFolderView folderView, out IShellFolder shellFolder) {
            shellFolder = null;
            if(folderView.GetFolder(COMGUIDS.IID_IShellFolder, out var oRet) == HResult.Ok && oRet != null) {
                shellFolder = oRet as IShellFolder;
                if(shellFolder == null) {
                    Marshal.ReleaseComObject(oRet);
                }
                else {
                    return HResult.Ok;
                }
            }
            return HResult.Fail;
        }

        /// <summary>
        /// Requests an enumerator for the items picked by uFlags, such as SVGIO.SELECTION. The
        /// caller releases it on Ok, and a wrong-typed object is released here.
        /// </summary>
        public static int GetEnumIDList(this IFolderView folderView, SVGIO uFlags, out IEnumIDList enumIDList) {
            enumIDList = null;
            if(folderView.Items(uFlags, COMGUIDS.IID_IEnumIDList, out var oRet) == HResult.Ok && oRet != null) {
                enumIDList = oRet as IEnumIDList;
                if(enumIDList == null) {
                    Marshal.ReleaseComObject(oRet);
                }
                else {
                    return HResult.Ok;
                }
            }
            return HResult.Fail;
        }

        /// <summary>
        /// Same pattern as GetEnumIDList, but it returns the items as an IShellItemArray.
        /// </summary>
        public static int GetShellItemArray(this IFolderView folderView, SVGIO uFlags, out IShellItemArray shellItemArray) {
            shellItemArray = null;
            if(folderView.Items(uFlags, COMGUIDS.IID_IShellItemArray, out var oRet) == HResult.Ok && oRet != null) {
                shellItemArray = oRet as IShellItemArray;
                if(shellItemArray == null) {
                    Marshal.ReleaseComObject(oRet);
                }
                else {
                    return HResult.Ok;
                }
            }
            return HResult.Fail;
        }

        /// <summary>
        /// Gets the count first, then reads that many SORTCOLUMN entries into a stack buffer and
        /// copies them to a managed array. Zero columns give an empty array with Ok. A failure
        /// gives null with the failing HResult.
        /// </summary>
        public static unsafe int GetSortColumns(this IFolderView2 folderView2, out SORTCOLUMN[] sortColumns) {
            var hr = folderView2.GetSortColumnCount(out var columnCount);
            if(MCR.SUCCEEDED(hr)) {
                if(columnCount > 0) {
                    var columns = stackalloc SORTCOLUMN[columnCount];
                    hr = folderView2.GetSortColumns(columns, columnCount);
                    if(MCR.SUCCEEDED(hr)) {
                        var list = new List<SORTCOLUMN>();
                        // The pointer and the index move together, so each pass copies the next
                        // entry in the buffer.
                        for(var i = 0; i < columnCount; ++i, ++columns) {
                            list.Add(*columns);
                        }
                        sortColumns = list.ToArray();
                        return hr;
                    }
                }
                else {
                    sortColumns = new SORTCOLUMN[0];
                    return HResult.Ok;
                }
            }
            sortColumns = null;
            return hr;
        }

        /// <summary>
        /// Pins the managed array so the view reads it in place. A null or empty array returns Fail
        /// without calling the view.
        /// </summary>
        public static unsafe int SetSortColumns(this IFolderView2 folderView2, SORTCOLUMN[] sortColumns) {
            if(sortColumns != null && sortColumns.Length != 0) {
                fixed(SORTCOLUMN* p = sortColumns) {
                    return folderView2.SetSortColumns(p, sortColumns.Length);
                }
            }
            return HResult.Fail;
        }
        #endregion

        /// <summary>
        /// Tryを使って選択状態を設定します。
        /// </summary>
        /// <param name="shellBrowser"></param>
        /// <param name="idls">absolute PIDLのリスト</param>
        /// <param name="idlToFocus">フォーカスするパス</param>
        /// <returns></returns>
        public static bool TrySetSelection(this IShellBrowser shellBrowser, List<byte[]> idls, byte[] idlToFocus = null, ItemIDList selectionMark = null) {
            // A null list returns false at once. Otherwise the view needs an IFolderView, its
            // folder PIDL and its IShellFolder. The IShellFolder is used to compare each item with
            // the focus and mark targets. Exceptions are swallowed and give false. Every PIDL and
            // COM object taken here is freed in the finally block.
            if(idls == null) {
                return false;
            }
            IShellFolder shellFolder = null;
            IShellView shellView = null;
            var pidlBase = IntPtr.Zero;
            var pidlToFocus = IntPtr.Zero;
            var pidlSelectionMark = IntPtr.Zero;
            try {
                if(shellBrowser.QueryActiveShellView(out shellView) == HResult.Ok) {
                    if(!(shellView is IFolderView fv) || GetCurFolder(fv, out pidlBase) != HResult.Ok || GetShellFolder(fv, out shellFolder) != HResult.Ok) {
                        return false;
                    }

                    bool first = true, focused = false;
                    // Focus is set only when idlToFocus has content. Its PIDL is built once and
                    // freed in the finally block.
                    var fFocus = !idlToFocus.IsIDLNullOrEmpty();
                    if(fFocus) {
                        pidlToFocus = idlToFocus.CreateIDL();
                    }

                    bool marked = false;
                    // The mark is converted to bytes and checked for content in the same way as
                    // the focus target.
                    var fSelectionMark = !((byte[])selectionMark).IsIDLNullOrEmpty();
                    if(fSelectionMark) {
                        pidlSelectionMark = ((byte[])selectionMark).CreateIDL();
                    }

                    // Index 0 with DESELECTOTHERS clears the existing selection before the new one
                    // is applied.
                    fv.SelectItem(0, SVSIF.DESELECTOTHERS);
                    foreach(var idl in idls) {
                        // Each byte array becomes a fresh PIDL, which is freed after its
                        // SelectItem call. Entries that give no PIDL are skipped and do not count
                        // as first.
                        var pidlItem = idl.CreateIDL();
                        if(pidlItem != IntPtr.Zero) {
                            var flag = SVSIF.SELECT | SVSIF.NOTAKEFOCUS;
                            if(first) {
                                first = false;
                                // Only the first valid item scrolls into view and clears other
                                // selections. It also takes focus when no focus target was given.
                                // For example, with [A, B] and focus B, A gets
                                // SELECT|NOTAKEFOCUS|DESELECTOTHERS|ENSUREVISIBLE and B gets
                                // SELECT|NOTAKEFOCUS|FOCUSED.
                                flag |= SVSIF.DESELECTOTHERS | SVSIF.ENSUREVISIBLE;
                                if(!fFocus) {
                                    focused = true;
                                    flag |= SVSIF.FOCUSED;
                                }
                            }
                            // The focus flag goes only to the first item that compares equal to
                            // the target, so a duplicate entry does not take it again.
                            if(!focused && fFocus && ShellMethods.CompareIDs(pidlItem, pidlToFocus, shellFolder)) {
                                focused = true;
                                flag |= SVSIF.FOCUSED;
                            }
                            // The selection mark is handed out once, to the first matching item,
                            // in the same way as focus.
                            if(!marked && fSelectionMark && ShellMethods.CompareIDs(pidlItem, pidlSelectionMark, shellFolder)) {
                                marked = true;
                                flag |= SVSIF.SELECTIONMARK;
                            }
                            shellView.SelectItem(pidlItem, flag);
                            Marshal.FreeCoTaskMem(pidlItem);
                        }
                    }
                    // If the focus target was not in the list, it is focused and scrolled into
                    // view without being selected.
                    if(!focused && fFocus && pidlToFocus != IntPtr.Zero) {
                        shellView.SelectItem(pidlToFocus, SVSIF.ENSUREVISIBLE | SVSIF.FOCUSED | SVSIF.NOTAKEFOCUS);
                    }
                    // The same fallback applies to the mark: it is placed on the target without
                    // selecting it.
                    if(!marked && fSelectionMark && pidlSelectionMark != IntPtr.Zero) {
                        shellView.SelectItem(pidlSelectionMark, SVSIF.SELECTIONMARK | SVSIF.NOTAKEFOCUS);
                    }
                    // Returns true once the view was reached, even when no entry produced a PIDL.
                    return true;
                }
            }
            catch(Exception) { }
            finally {
                if(shellView != null) {
                    Marshal.ReleaseComObject(shellView);
                }
                if(shellFolder != null) {
                    Marshal.ReleaseComObject(shellFolder);
                }
                if(pidlBase != IntPtr.Zero) {
                    Marshal.FreeCoTaskMem(pidlBase);
                }
                if(pidlToFocus != IntPtr.Zero) {
                    Marshal.FreeCoTaskMem(pidlToFocus);
                }
                if(pidlSelectionMark != IntPtr.Zero) {
                    Marshal.FreeCoTaskMem(pidlSelectionMark);
                }
            }
            return false;
        }

        /// <summary>
        /// フォルダーの表示モードを取得します。
        /// </summary>
        public static FOLDERVIEWMODE GetCurrentViewMode(this IShellBrowser shellBrowser) {
            // With no active view the result falls back to FVM_ICON. The result code of
            // GetCurrentInfo is not checked, so the mode is read from whatever FOLDERSETTINGS
            // holds after the call.
            IShellView shellView = null;
            try {
                if(shellBrowser.QueryActiveShellView(out shellView) == HResult.Ok) {
                    var fs = new FOLDERSETTINGS();
                    shellView.GetCurrentInfo(ref fs);
                    return fs.ViewMode;
                }
            }
            finally {
                // The active view is released on every path, including the early return with the
                // mode.
                if(shellView != null) {
                    Marshal.ReleaseComObject(shellView);
                }
            }
            return FOLDERVIEWMODE.FVM_ICON;
        }

        /// <summary>
        /// Returns Zero when the item does not implement IPersistIDList. Otherwise the caller frees
        /// the returned PIDL with CoTaskMemFree.
        /// </summary>
        public static IntPtr GetIDList(this IShellItem shellItem) {
            var pidl = IntPtr.Zero;
            if(shellItem is IPersistIDList pi) {
                pi.GetIDList(out pidl);
            }
            return pidl;
        }

        /// <summary>
        /// IShellItemArrayからPIDLのリストを取得します。リストの内容はCoTaskMemFreeで開放してください。
        /// </summary>
        public static List<IntPtr> ExtractToPidl(this IShellItemArray shellItemArray) {
            // A null array gives an empty list. Items that cannot be fetched or have no PIDL are
            // left out, so the list may be shorter than the array.
            var list = new List<IntPtr>();
            if(shellItemArray != null) {
                if(shellItemArray.GetCount(out var count) == HResult.Ok) {
                    for(var i = 0; i < count; ++i) {
                        IShellItem shellItem = null;
                        try {
                            if(shellItemArray.GetItemAt(i, out shellItem) == HResult.Ok) {
                                var pidl = shellItem.GetIDList();
                                if(pidl != IntPtr.Zero) {
                                    list.Add(pidl);
                                }
                            }
                        }
                        finally {
                            // Each IShellItem is released in finally, whether or not its PIDL was
                            // taken.
                            QMarshal.ReleaseComObject(shellItem);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// IShellItemArrayからPIDLのリストを取得します。リストの内容はCoTaskMemFreeで開放してください。
        /// </summary>
        public static IEnumerable<IntPtr> Items(this IShellItemArray shellItemArray) {
            // Lazy version of ExtractToPidl. Items are fetched as enumeration moves forward, and
            // each IShellItem is released when the iterator moves past it or is disposed. There is
            // no null check, so a null array throws once enumeration starts.
            if(shellItemArray.GetCount(out var count) == HResult.Ok) {
                for(var i = 0; i < count; ++i) {
                    IShellItem shellItem = null;
                    try {
                        if(shellItemArray.GetItemAt(i, out shellItem) == HResult.Ok) {
                            var pidl = shellItem.GetIDList();
                            if(pidl != IntPtr.Zero) {
                                yield return pidl;
                            }
                        }
                    }
                    finally {
                        QMarshal.ReleaseComObject(shellItem);
                    }
                }
            }
        }

        /// <summary>
        /// IShellItemArrayからパスのリストを作成します。
        /// </summary>
        public static List<string> GetPaths(this IShellItemArray shellItemArray, bool fDisplayName = false) {
            // Each fetched item adds one entry. A missing path or display name becomes an empty
            // string, so entries line up with the items that could be fetched.
            var list = new List<string>();
            if(shellItemArray.GetCount(out var count) == HResult.Ok) {
                for(var i = 0; i < count; ++i) {
                    IShellItem shellItem = null;
                    if(shellItemArray.GetItemAt(i, out shellItem) == HResult.Ok) {
                        // The ShellItem is disposed after its string is read.
                        using(var si = new ShellItem(shellItem, true)) {
                            list.Add((fDisplayName ? si.DisplayName : si.Path) ?? string.Empty);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// IShellItemArrayをIDataObjectに変換します。
        /// </summary>
        public static IDataObject ToDataObject(this IShellItemArray shellItemArray) {
            // Binds the array to its data-object handler. A result of another type is released,
            // and the method returns null.
            if(shellItemArray.BindToHandler(IntPtr.Zero, COMGUIDS.BHID_DataObject, COMGUIDS.IID_IDataObject, out var ret) == HResult.Ok) {
                if(ret is IDataObject dataObject) {
                    return dataObject;
                }
                else if(ret != null) {
                    Marshal.ReleaseComObject(ret);
                }
            }
            return null;
        }

        /// <summary>
        /// IEnumIDList.Next(1, out var pidl, out _) == HResult.Ok
        /// </summary>
        public static bool Next(this IEnumIDList e, out IntPtr pidl) {
            // Returns false at the end of the list as well as on any error.
            return e.Next(1, out pidl, out _) == HResult.Ok;
        }

        #region IDataObject
        /// <summary>
        /// IDataObjectからHGLOBALを取得します。
        /// </summary>
        public static GlobalMemoryObject Extract(this IDataObject dataObject, ushort cfFormat) {
            // Only HGLOBAL media are requested, and QueryGetData is checked first. On success the
            // medium is wrapped in a GlobalMemoryObject, which the caller disposes, as
            // ExtractToPaths does with using. Any exception or an empty medium gives null.
            var formatEtc = ClipboardFormats.CreateDefaultFormat(cfFormat, COMTYMED.TYMED_HGLOBAL);
            if(dataObject.QueryGetData(ref formatEtc) == HResult.Ok) {
                try {
                    if(dataObject.GetDataEx(ref formatEtc, out var medium)) {
                        if(medium.unionmember != IntPtr.Zero) {
                            return new GlobalMemoryObject(medium);
                        }
                    }
                }
                catch(Exception) { }
            }
            return null;
        }

        /// <summary>
        /// IDataObjectからPIDLのリストを取得します。リストの内容はCoTaskMemFreeで開放してください。
        /// </summary>
        public static List<IntPtr> ExtractToPidl(this IDataObject dataObject) {
            // Returns null, not an empty list, when the data object cannot become an
            // IShellItemArray. The temporary array is released after the PIDLs are extracted.
            var shellItemArray = dataObject.ToShellItemArray();
            if(shellItemArray != null) {
                try {
                    return shellItemArray.ExtractToPidl();
                }
                finally {
                    Marshal.ReleaseComObject(shellItemArray);
                }
            }
            return null;
        }

        /// <summary>
        /// IDataObjectからパスのリストを取得します。
        /// </summary>
        public static IList<string> ExtractToPaths(this IDataObject dataObject) {
            // Reads CF_HDROP. Asking DragQueryFile for index uint.MaxValue returns the file count.
            // Each path then goes into a MAX_PATH buffer, so a longer path is cut short. Returns
            // null when there is no HDROP or it holds no files.
            using(var hGlobal = dataObject.Extract(ClipboardFormats.CF_HDROP)) {
                if(hGlobal != null) {
                    var length = (int)PInvoke.DragQueryFile(hGlobal.HGlobal, uint.MaxValue, null, 0);
                    if(length > 0) {
                        var list = new List<string>();
                        for(var i = 0U; i < length; ++i) {
                            var sb = new StringBuilder(PInvoke.MAX_PATH);
                            PInvoke.DragQueryFile(hGlobal.HGlobal, i, sb, sb.Capacity);
                            list.Add(sb.ToString());
                        }
                        return list;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Checks formats in the order given and reports the first one the data object offers as an
        /// HGLOBAL. If none match, the result is 0 and false.
        /// </summary>
        public static bool QueryDataFormats(this IDataObject dataObject, IEnumerable<ushort> formats, out ushort availableFormat) {
            foreach(var f in formats) {
                var formatEtc = ClipboardFormats.CreateDefaultFormat(f, COMTYMED.TYMED_HGLOBAL);
                if(dataObject.QueryGetData(ref formatEtc) == HResult.Ok) {
                    availableFormat = f;
                    return true;
                }
            }
            availableFormat = 0;
            return false;
        }

        /// <summary>
        /// Collects every offered format in input order. It returns true when at least one is
        /// available, and an empty array with false otherwise.
        /// </summary>
        public static bool QueryAllDataFormats(this IDataObject dataObject, IEnumerable<ushort> formats, out ushort[] availableFormats) {
            var list = new List<ushort>();
            foreach(var f in formats) {
                var formatEtc = ClipboardFormats.CreateDefaultFormat(f, COMTYMED.TYMED_HGLOBAL);
                if(dataObject.QueryGetData(ref formatEtc) == HResult.Ok) {
                    list.Add(f);
                }
            }
            availableFormats = list.ToArray();
            return list.Count > 0;
        }

        public static bool QueryDataFormats(this IDataObject dataObject, ushort format) {
            var formatEtc = ClipboardFormats.CreateDefaultFormat(format, COMTYMED.TYMED_HGLOBAL);
            return dataObject.QueryGetData(ref formatEtc) == HResult.Ok;
        }

        /// <summary>
        /// With release true the data object takes ownership of the medium on success. If SetData
        /// throws, an HGLOBAL medium is freed here instead so it does not leak. A medium of another
        /// type, or release false, leaves the memory with the caller.
        /// </summary>
        public static void SetDataEx(this IDataObject dataObject, ref FORMATETC formatIn, ref STGMEDIUM medium, bool release = true) {
            // セキュリティエラーを回避する
            try {
                dataObject.SetData(ref formatIn, ref medium, release);
            }
            catch {
                if(release && medium.tymed == COMTYMED.TYMED_HGLOBAL && medium.unionmember != IntPtr.Zero) {
                    PInvoke.GlobalFree(medium.unionmember);
                }
            }
        }

        /// <summary>
        /// Turns an exception from GetData into false with a default medium. On true the caller
        /// must release the medium with ReleaseStgMedium.
        /// </summary>
        public static bool GetDataEx(this IDataObject dataObject, ref FORMATETC format, out STGMEDIUM medium) {
            // セキュリティエラーを回避する
            try {
                dataObject.GetData(ref format, out medium);
                return true;
            }
            catch {
                medium = default(STGMEDIUM);
                return false;
            }
        }

        public static void SetDropDescription(this IDataObject dataObject, DROPDESCRIPTION dropDescription) {
            // The HGLOBAL is sized to DROPDESCRIPTION, and the structure is copied into it while
            // it is locked.
            var hGlobal = PInvoke.GlobalAlloc(Marshal.SizeOf(typeof(DROPDESCRIPTION)));
            if(hGlobal != IntPtr.Zero) {
                var pBuffer = PInvoke.GlobalLock(hGlobal);
                Marshal.StructureToPtr(dropDescription, pBuffer, false);
                PInvoke.GlobalUnlock(hGlobal);
                var formatEtc = ClipboardFormats.CreateDefaultFormat(ClipboardFormats.DropDescription, COMTYMED.TYMED_HGLOBAL);
                var medium = new STGMEDIUM {
                    tymed = COMTYMED.TYMED_HGLOBAL,
                    unionmember = hGlobal
                };
                // The medium is passed with release true, so the data object owns the memory after
                // success and SetDataEx frees it on failure.
                dataObject.SetDataEx(ref formatEtc, ref medium, true);
            }
        }

        /// <summary>
        /// Copies the structure out before the finally block releases the medium, so the result
        /// stays valid. An empty medium or a failed get gives a default value and false.
        /// </summary>
        public static bool TryGetDropDescription(this IDataObject dataObject, out DROPDESCRIPTION dropDescription) {
            var formatEtc = ClipboardFormats.CreateDefaultFormat(ClipboardFormats.DropDescription, COMTYMED.TYMED_HGLOBAL);
            if(dataObject.GetDataEx(ref formatEtc, out var medium)) {
                try {
                    if(medium.unionmember != IntPtr.Zero) {
                        dropDescription = PInvoke.PtrToStructure<DROPDESCRIPTION>(medium.unionmember);
                        return true;
                    }
                }
                finally {
                    PInvoke.ReleaseStgMedium(ref medium);
                }
            }
            dropDescription = default(DROPDESCRIPTION);
            return false;
        }

        public static void InvalidateDragWindow(this IDataObject dataObject) {
            // Sends window message 0x403 to the window returned by GetDragWindow, which is Zero
            // when none is found.
            PInvoke.SendMessage(dataObject.GetDragWindow(), 0x403, 0, 0);
        }

        /// <summary>
        /// The stored value is read as a 32-bit integer and widened to a window handle. The medium
        /// is released in finally once it has been read.
        /// </summary>
        public static IntPtr GetDragWindow(this IDataObject dataObject) {
            if(dataObject.QueryDataFormats(ClipboardFormats.DragWindow)) {
                var formatEtc = ClipboardFormats.CreateDefaultFormat(ClipboardFormats.DragWindow, COMTYMED.TYMED_HGLOBAL);
                if(dataObject.GetDataEx(ref formatEtc, out var medium)) {
                    try {
                        if(medium.unionmember != IntPtr.Zero) {
                            return (IntPtr)Marshal.ReadInt32(medium.unionmember);
                        }
                    }
                    finally {
                        PInvoke.ReleaseStgMedium(ref medium);
                    }
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// 一時グループのデータを取得します。
        /// </summary>
        public static string[] ExtractGroupNames(this IDataObject dataObject) {
            // The block starts with a 4-byte integer, and the zero-delimited strings begin right
            // after it. Both the integer and the offset go to
            // ShellMethods.ExtractZeroDelimitedStrings. Returns null when the format is absent or
            // the memory pointer is Zero.
            string[] str = null;
            using(var hGlobal = dataObject.Extract(ClipboardFormats.Groups)) {
                if(hGlobal != null && hGlobal.Pointer != IntPtr.Zero) {
                    var length = Marshal.ReadInt32(hGlobal.Pointer);
                    str = ShellMethods.ExtractZeroDelimitedStrings(hGlobal.Pointer + 4, length, true);
                }
            }
            return str;
        }

        /// <summary>
        /// IDataObjectをIShellItemArrayに変換します。
        /// </summary>
        public static IShellItemArray ToShellItemArray(this IDataObject dataObject) {
            // Tries the direct shell conversion first. A result of another type is released, and
            // the code falls through to the path-based route.
            if(MCR.SUCCEEDED(PInvoke.SHCreateShellItemArrayFromDataObject(dataObject, COMGUIDS.IID_IShellItemArray, out var ret))) {
                if(ret is IShellItemArray ishi) {
                    return ishi;
                }
                else if(ret != null) {
                    Marshal.ReleaseComObject(ret);
                }
            }

            // IDataObjectからIShellItemArrayへの変換がうまくいかないことがある
            var paths = dataObject.ExtractToPaths();
            if(paths != null) {
                var list = new List<IntPtr>();
                foreach(var path in paths) {
                    PInvoke.SHParseDisplayName(path, out var pidl);
                    if(pidl != IntPtr.Zero) {
                        list.Add(pidl);
                    }
                }
                if(list.Count > 0) {
                    // The array is built from the collected PIDLs, which are then freed with
                    // FreePidls. The creation result is not checked, so the returned array is
                    // whatever the call left in its out value.
                    PInvoke.SHCreateShellItemArrayFromIDLists(list.Count, list.ToArray(), out var shellItemArray);
                    list.FreePidls();
                    return shellItemArray;
                }
            }
            // Null when neither the direct conversion nor any HDROP path gave an array.
            return null;
        }
        #endregion

        /// <summary>
        /// QueryContextMenu with the CMF_ flags as a plain number.
        /// </summary>
        public static int QueryContextMenu(this IContextMenu2 contextMenu, IntPtr hmenu, int indexMenu, uint idCmdFirst, uint idCmdLast, uint uFlags) {
            // Passes the flags through as a CMF value unchanged.
            return contextMenu.QueryContextMenu(hmenu, indexMenu, idCmdFirst, idCmdLast, (CMF)uFlags);
        }
    }
}
