/*
 * Wraps the shell's COM file-open dialog and adds a nested event sink that can gather the
 * selection itself and close the dialog. The constructor creates the dialog and registers the sink
 * with Advise. ShowDialog clears the sink's OK flag and shows the dialog. If an event handler
 * collected absolute PIDLs and set OK, the result is built from those PIDLs; otherwise it comes
 * from the dialog's own GetResults. With OnlyFolder set, the normal OK path is refused and
 * selections are taken only when a folder change starts while the mouse is over the OK button.
 * Dispose unregisters the sink, releases the COM dialog and then frees every PIDL the sink still
 * owns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    internal sealed class FileOpenDialogEx : IDisposable {
        IFileOpenDialog fileOpenDialog;
        FileDialogEvents fileDialogEvents;
        /// <summary>
        /// The cookie returned by Advise, kept so Dispose can Unadvise the same registration.
        /// </summary>
        int iCookie;
        bool disposed = false;
        IShellItemArray shellItemArray;
        string title = String.Empty;

        public FileOpenDialogEx(bool fAllowMultiSelect = true) {
            fileDialogEvents = new FileDialogEvents(this);
            object fileOpenDialogAsObject;
            // If creation or the cast fails, fileOpenDialog stays null and every ThrowIfDisposed
            // call then throws ObjectDisposedException.
            if(PInvoke.CoCreateInstance(COMGUIDS.CLSID_FileOpenDialog, IntPtr.Zero, CLSCTX.INPROC_SERVER, COMGUIDS.IID_IFileOpenDialog, out fileOpenDialogAsObject).SUCCEEDED()) {
                fileOpenDialog = fileOpenDialogAsObject as IFileOpenDialog;
                if (fileOpenDialog != null) {
                    fileOpenDialog.SetOptions((fAllowMultiSelect ? FILEOPENDIALOGOPTIONS.FOS_ALLOWMULTISELECT : 0) | FILEOPENDIALOGOPTIONS.FOS_FILEMUSTEXIST);
                    fileOpenDialog.Advise(fileDialogEvents, out iCookie);
                }
            }
        }

        public DialogResult ShowDialog(IntPtr hwnd) {
            ThrowIfDisposed();

            // Reset before each Show so that a flag left over from an earlier showing cannot
            // select stale results.
            fileDialogEvents.OK = false;
            // A cancelled or failed Show returns a failure HRESULT and falls through to Cancel.
            // Close(S_OK) from OnFolderChanging makes Show return success.
            if(fileOpenDialog.Show(hwnd).SUCCEEDED()) {
                shellItemArray = null;
                if(fileDialogEvents.OK) {
                    shellItemArray = fileDialogEvents.CreateResults();
                }
                else {
                    // When GetResults fails it leaves the array null, and the method reports
                    // Cancel.
                    fileOpenDialog.GetResults(out shellItemArray);
                }
                if(shellItemArray != null) {
                    return DialogResult.OK;
                }
            }
            return DialogResult.Cancel;
        }

        public IShellItemArray ShellItemArray {
            get {
                ThrowIfDisposed();
                return shellItemArray;
            }
        }

        /// <remarks>get は常に string.Empty を返す</remarks>
        public string Title {
            get {
                return title;
            }
            // The value goes only to the COM dialog and is not stored in the field. The setter is
            // silently ignored when no dialog was created, and it does not check disposal.
            set {
                if(fileOpenDialog != null) {
                    fileOpenDialog.SetTitle(value);
                }
            }
        }

        public bool SetFolder(ShellItem shellItem) {
            ThrowIfDisposed();

            // A null COM object makes the method return false without calling the dialog.
            IShellItem si = shellItem.ComObject;
            return si != null && fileOpenDialog.SetFolder(si).SUCCEEDED();
        }

        public bool SetDefaultFolder(ShellItem shellItem) {
            ThrowIfDisposed();

            IShellItem si = shellItem.ComObject;
            return si != null && fileOpenDialog.SetDefaultFolder(si).SUCCEEDED();
        }

        public bool SetFileName(string name) {
            ThrowIfDisposed();

            return fileOpenDialog.SetFileName(name).SUCCEEDED();
        }

        /// <summary>
        /// When true, OnFileOk refuses the normal OK path, and OnFolderChanging refuses to close if
        /// the selection contains a non-folder.
        /// </summary>
        public bool OnlyFolder {
            get;
            set;
        }

        #region サブクラス

        private sealed class FileDialogEvents : IFileDialogEvents, IDisposable {
            /// <summary>
            /// Absolute PIDLs owned by this sink. They are freed before each new selection is
            /// gathered and on Dispose.
            /// </summary>
            List<IntPtr> lstResultIDLs = new List<IntPtr>();
            FileOpenDialogEx fileOpenDialogEx;
            const int S_OK = 0, E_NOTIMPL = unchecked((int)0x80004001);
            const int IDOK = 1;
            bool fOK = false;
            bool disposed = false;
            /// <summary>
            /// PIDL of the folder currently shown in the view, replaced on every GetIDLists call.
            /// </summary>
            IntPtr pidlCurrent;

            public FileDialogEvents(FileOpenDialogEx fileOpenDialogEx) {
                this.fileOpenDialogEx = fileOpenDialogEx;
            }

            public bool OK {
                get {
                    return fOK;
                }
                set {
                    fOK = value;
                }
            }

            public IShellItemArray CreateResults() {
                if(lstResultIDLs != null && lstResultIDLs.Count > 0) {
                    IShellItemArray shellItemArray;
                    // Builds the array from the collected absolute PIDLs. The list keeps ownership
                    // and frees them later. An empty list yields null, which ShowDialog treats as
                    // Cancel.
                    PInvoke.SHCreateShellItemArrayFromIDLists(lstResultIDLs.Count, lstResultIDLs.ToArray(), out shellItemArray);
                    return shellItemArray;
                }
                return null;
            }

            private static bool MouseCursorIsOnOKButton(IFileOpenDialog fd) {
                var oleWindow = fd as IOleWindow;
                if(oleWindow != null) {
                    IntPtr hwnd;
                    oleWindow.GetWindow(out hwnd);
                    RECT rcOK;
                    // Locates the dialog's child control with ID 1 (the OK button) and compares
                    // its screen rectangle with the cursor position, which is also in screen
                    // coordinates.
                    PInvoke.GetWindowRect(PInvoke.GetDlgItem(hwnd, IDOK), out rcOK);
                    return rcOK.ToRectangle().Contains(Control.MousePosition);
                }
                return false;
            }

            /// <summary>
            /// IDLの列を取得する。 
            /// </summary>
            /// <param name="fSelection">true = 選択項目の絶対PIDL列。 false = 開かれているフォルダの絶対PIDL。</param>
            /// <param name="fileContained">ファイルが含まれるかどうか。</param>
            /// <returns>取得に失敗した場合 false。</returns>
            private bool GetIDLists(IFileOpenDialog fd, bool fSelection, out bool fileContained) {
                fileContained = false;
                // Frees the previous folder PIDL up front, so a failure further down leaves
                // pidlCurrent zero and not stale.
                if(pidlCurrent != IntPtr.Zero) {
                    PInvoke.CoTaskMemFree(pidlCurrent);
                    pidlCurrent = IntPtr.Zero;
                }

                // Only a selection request discards the earlier results. A folder-only request
                // keeps them.
                if(fSelection && lstResultIDLs != null) {
                    foreach(IntPtr idl in lstResultIDLs) {
                        if(idl != IntPtr.Zero) {
                            PInvoke.CoTaskMemFree(idl);
                        }
                    }
                    lstResultIDLs.Clear();
                }
                var serviceProvider = fd as _IServiceProvider;
                if(serviceProvider != null) {
                    object obj;
                    // Reaches the hosted browser through the dialog's service provider to read the
                    // live view's folder and selection.
                    serviceProvider.QueryService(COMGUIDS.SID_SShellBrowser, COMGUIDS.IID_IShellBrowser, out obj);
                    var shellBrowser = obj as IShellBrowser;
                    IShellView shellView = null;
                    IEnumIDList enumIDList = null;
                    IShellFolder desktopFolder = null;
                    try {
                        if(shellBrowser != null) {
                            shellBrowser.QueryActiveShellView(out shellView);
                            var folderView = shellView as IFolderView;
                            if(folderView != null) {
                                if(folderView.GetShellFolder(out desktopFolder) == S_OK) {
                                    desktopFolder.GetCurFolder(out pidlCurrent);
                                }

                                if(fSelection) {
                                    // No selection is gathered without a current folder, because
                                    // each child PIDL must be combined with it.
                                    if(pidlCurrent != IntPtr.Zero && folderView.GetEnumIDList(SVGIO.SELECTION, out enumIDList) == S_OK) {
                                        IntPtr ptr;
                                        int i;
                                        while(enumIDList.Next(1, out ptr, out i) == S_OK) {
                                            if(ptr != IntPtr.Zero) {
                                                if(fileOpenDialogEx.OnlyFolder && desktopFolder != null) {
                                                    SFGAO sfgaoFlags = SFGAO.FOLDER;
                                                    // SFGAO.FOLDER on input limits the query to that
                                                    // attribute. A selected item without it marks the
                                                    // selection as containing a file.
                                                    if(desktopFolder.GetAttributesOf(1, new IntPtr[] { ptr }, ref sfgaoFlags) == S_OK) {
                                                        if(!sfgaoFlags.HasFlag(SFGAO.FOLDER)) {
                                                            fileContained = true;
                                                        }
                                                    }
                                                }
                                                // ILCombine yields a new absolute PIDL that the list
                                                // now owns. The child PIDL from the enumerator is
                                                // freed right after.
                                                IntPtr pidlResult = PInvoke.ILCombine(pidlCurrent, ptr);
                                                if(pidlResult != IntPtr.Zero) {
                                                    lstResultIDLs.Add(pidlResult);
                                                }
                                                PInvoke.CoTaskMemFree(ptr);
                                            }
                                        }
                                    }
                                    // In selection mode, success means at least one absolute PIDL
                                    // was gathered.
                                    return lstResultIDLs.Count > 0;
                                }
                                else {
                                    return pidlCurrent != IntPtr.Zero;
                                }
                            }
                        }
                    }
                    finally {
                        // Each COM wrapper obtained above is released on every exit path,
                        // including the early returns.
                        if(shellBrowser != null) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(shellBrowser);
                        }
                        if(shellView != null) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(shellView);
                        }
                        if(enumIDList != null) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(enumIDList);
                        }
                        if(desktopFolder != null) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(desktopFolder);
                        }
                    }
                }
                return false;
            }

            public void Dispose() {
                if(!disposed) {
                    // Dropping the back reference means handlers that read OnlyFolder cannot be
                    // used after Dispose.
                    fileOpenDialogEx = null;

                    if(pidlCurrent != IntPtr.Zero) {
                        PInvoke.CoTaskMemFree(pidlCurrent);
                        pidlCurrent = IntPtr.Zero;
                    }

                    if(lstResultIDLs != null) {
                        foreach(IntPtr idl in lstResultIDLs) {
                            if(idl != IntPtr.Zero) {
                                PInvoke.CoTaskMemFree(idl);
                            }
                        }
                        lstResultIDLs.Clear();
                        lstResultIDLs = null;
                    }
                    disposed = true;
                }
            }

            #region IFileDialogEvents メンバー

            public int OnFileOk(IFileOpenDialog pfd) {
                if(fileOpenDialogEx.OnlyFolder) {
                    // Returns 1 rather than S_OK, so the dialog does not accept the selection
                    // through its own OK handling.
                    return IDOK;
                }
                else {
                    bool dummy;
                    // Collects the selection itself and sets the flag that makes ShowDialog use
                    // CreateResults.
                    fOK = GetIDLists(pfd, true, out dummy);
                    return S_OK;
                }
            }

            public int OnFolderChanging(IFileOpenDialog pfd, IShellItem psiFolder) {
                bool dummy;
                // A folder change that starts while the cursor is over the OK button is treated as
                // pressing OK on the selected items.
                if(MouseCursorIsOnOKButton(pfd) && GetIDLists(pfd, true, out dummy)) {
                    // With OnlyFolder set, a selection containing a file returns 1 without closing
                    // the dialog or setting the flag.
                    if(dummy) {
                        return IDOK;
                    }
                    fOK = true;
                    // Close(S_OK) ends the modal Show with success, so ShowDialog reads the PIDLs
                    // gathered here.
                    pfd.Close(S_OK);
                }
                return S_OK;
            }

            public int OnFolderChange(IFileOpenDialog pfd) {
                bool dummy;
                // Called only to refresh pidlCurrent for the new folder. The result list is left
                // untouched.
                GetIDLists(pfd, false, out dummy);
                return S_OK;
            }

            public int OnSelectionChange(IFileOpenDialog pfd) {
                return S_OK;
            }

            public int OnShareViolation(IFileOpenDialog pfd, IShellItem psi, out FDE_SHAREVIOLATION_RESPONSE pResponse) {
                pResponse = FDE_SHAREVIOLATION_RESPONSE.FDESVR_DEFAULT;
                // E_NOTIMPL lets the dialog apply its default handling.
                return E_NOTIMPL;
            }

            public int OnTypeChange(IFileOpenDialog pfd) {
                return S_OK;
            }

            public int OnOverwrite(IFileOpenDialog pfd, IShellItem psi, out FDE_OVERWRITE_RESPONSE pResponse) {
                pResponse = FDE_OVERWRITE_RESPONSE.FDEOR_DEFAULT;
                return E_NOTIMPL;
            }

            #endregion
        }

        #endregion

        #region IDisposable メンバー

        public void Dispose() {
            if(!disposed) {
                if(fileOpenDialog != null) {
                    // The sink is unregistered before the dialog is released, and its PIDLs are
                    // freed last.
                    fileOpenDialog.Unadvise(iCookie);
                    QMarshal.ReleaseComObject(fileOpenDialog);
                    fileOpenDialog = null;
                }

                if(fileDialogEvents != null) {
                    fileDialogEvents.Dispose();
                    fileDialogEvents = null;
                }

                disposed = true;
            }
        }

        private void ThrowIfDisposed() {
            // A dialog that was never created is reported the same way as a disposed one.
            if(disposed || fileOpenDialog == null) {
                throw new ObjectDisposedException(this.GetType().ToString());
            }
        }
        #endregion
    }
}
