/*
 * Wraps an IShellBrowser and acts on its active shell view: it selects items from the focused one
 * up or down, sorts by a column, and pastes clipboard files into the selected items. Each method
 * queries the active view again and releases the COM object in a finally block, so no view is kept
 * between calls. Release drops the browser reference, and the other methods use ShellBrowser
 * without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PritaNix.Interop;
using KeysShift = System.Windows.Input.ModifierKeys;

namespace PritaNix {
    sealed class QShellBrowser {
        public QShellBrowser(IShellBrowser shellBrowser) {
            this.ShellBrowser = shellBrowser;
        }

        public void Release() {
            ShellBrowser = null;
        }

        public IShellBrowser ShellBrowser { get; private set; }

        /// <summary>
        /// Returns whatever the query outputs without checking its HRESULT; the caller owns the
        /// returned COM object and must release it.
        /// </summary>
        public IShellView GetCurrentView() {
            IShellView shellView;
            ShellBrowser.QueryActiveShellView(out shellView);
            return shellView;
        }

        /// <summary>
        /// Selects from the first item through the focused one when fAbove is true, otherwise from
        /// the focused item to the last. It returns true only if both the focused index and the
        /// item count were read. Example: with focus at 3 of 10 items, fAbove selects 0 to 3;
        /// otherwise it selects 3 to 9.
        /// </summary>
        public bool SelectItems(bool fAbove) {
            IShellView sv = null;
            try {
                if(MCR.SUCCEEDED(ShellBrowser.QueryActiveShellView(out sv))) {
                    IFolderView fv = sv as IFolderView;
                    if(fv != null) {
                        IShellFolderView sfv = sv as IShellFolderView;
                        // Redraw is paused during the per-item selection and turned back on in the
                        // finally block, even if a call throws.
                        if(sfv != null)
                            sfv.SetRedraw(false);
                        try {
                            int curIndex, count;
                            if(MCR.SUCCEEDED(fv.GetFocusedItem(out curIndex)) &&
                                MCR.SUCCEEDED(fv.ItemCount(SVGIO.ALLVIEW, out count))) {
                                if(fAbove) {
                                    // Only the first call clears the earlier selection, so the
                                    // later calls add to it. In the downward branch the focused
                                    // item comes first, so it carries both FOCUSED and
                                    // DESELECTOTHERS.
                                    bool first = true;
                                    for(int i = 0; i < curIndex + 1; i++) {
                                        fv.SelectItem(i, (curIndex == i ? SVSIF.FOCUSED : 0) |
                                            (first ? SVSIF.DESELECTOTHERS : 0) |
                                                SVSIF.SELECT);
                                        first = false;
                                    }
                                }
                                else
                                    for(int i = curIndex; i < count; i++)
                                        fv.SelectItem(i, (curIndex == i ? SVSIF.FOCUSED : 0) |
                                            (curIndex == i ? SVSIF.DESELECTOTHERS : 0) |
                                                SVSIF.SELECT);
                                return true;
                            }
                        }
                        finally {
                            if(sfv != null)
                                sfv.SetRedraw(true);
                        }
                    }
                }
            }
            finally {
                if(sv != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(sv);
            }
            return false;
        }

        /// <summary>
        /// strColumn is either a number, read as a position among the visible columns, or a
        /// property name resolved by ShellUtils.TryGetPropertyKey. Input that resolves to neither
        /// does nothing. Example: "2" sorts by the third visible column.
        /// </summary>
        public unsafe void Sort(string strColumn, int direction = 0) {
            int columnIndex;
            if(int.TryParse(strColumn, out columnIndex)) {
                IShellView sv = GetCurrentView();
                try {
                    IColumnManager colMan = sv as IColumnManager;
                    if(colMan != null) {
                        int count;
                        colMan.GetColumnCount(CM_ENUM_FLAGS.VISIBLE, out count);
                        // Checks the index against the visible count before the stack buffer of
                        // count keys is allocated, so keys[columnIndex] lies inside it.
                        if(count > columnIndex) {
                            PROPERTYKEY* keys = stackalloc PROPERTYKEY[count];
                            if(MCR.SUCCEEDED(colMan.GetColumns(CM_ENUM_FLAGS.VISIBLE, keys, count))) {
                                SortCore(keys[columnIndex], direction);
                            }
                        }
                    }
                }
                finally {
                    if(sv != null)
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(sv);
                }
            }
            else {
                PROPERTYKEY propKey;
                if(ShellUtils.TryGetPropertyKey(strColumn, out propKey)) {
                    SortCore(propKey, direction);
                }
            }
        }

        /// <summary>
        /// If propKey is already a sort column with the same direction value, nothing changes. If
        /// it is there with a different direction, Reverse is applied to that entry and the other
        /// sort columns are kept. Otherwise it becomes the only sort column.
        /// </summary>
        private void SortCore(PROPERTYKEY propKey, int direction) {
            IShellView sv = GetCurrentView();
            try {
                IFolderView2 fv2 = sv as IFolderView2;
                SORTCOLUMN[] scol;
                if(fv2 != null && MCR.SUCCEEDED(fv2.GetSortColumns(out scol))) {
                    bool exists = false;
                    for(int j = 0; j < scol.Length; j++) {
                        if(scol[j].propkey.fmtid == propKey.fmtid && scol[j].propkey.pid == propKey.pid) {
                            if((int)scol[j].direction == direction)
                                return;
                            scol[j].Reverse();
                            exists = true;
                            break;
                        }
                    }
                    // A new column replaces all existing sort columns with a single key; a
                    // requested direction of 0 is stored as 1.
                    if(!exists)
                        scol = new SORTCOLUMN() {
                            propkey = propKey,
                            direction = (SORTDIRECTION)(direction == 0 ? 1 : direction)
                        }.AsArray();
                    fv2.SetSortColumns(scol);
                }
            }
            finally {
                if(sv != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(sv);
            }
        }

        /// <summary>
        /// Acts only when the clipboard holds a shell ID list. The PIDLs of the selected items
        /// marked Available are passed to PasteInto.
        /// </summary>
        public void PasteIntoSelection(IntPtr hwnd) {
            if(ShellMethods.ClipboardContainsFileDropList(hwnd, shellIDListOnly: true, allowTypesWhichMayHaveData: true)) {

                List<ShellItem> si_lst;
                ShellItem baseFolder;
                if(ShellBrowser.TryGetSelection(out si_lst, out baseFolder, false)) {
                    // Postcondition: si_lst and all ShellItem elements are disposable.
                    ShellUtils.PasteInto(si_lst.Where(si => si.Available)
                                               .Select(si => si.PIDL), hwnd);
                    // Disposal must come after PasteInto, because the Where/Select query is
                    // deferred and reads the items only when it is enumerated.
                    si_lst.ForEach(si => si.Dispose());
                }
            }
        }
    }
}
