/*
 * Forwards a folder view's automation events to an ExplorerBrowser. ConnectToView drops any
 * earlier connection, gets the view's background dispatch object, finds its DShellFolderViewEvents
 * connection point and advises this sink. The view then calls the DispId-numbered methods, which
 * call the browser's Fire methods. The dispatch object, connection point and cookie are kept until
 * DisconnectFromView, which must run before the view is dropped.
 */
namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Receives the DShellFolderViewEvents of the view an ExplorerBrowser shows and hands them to
    /// it. The view's automation object (its background item object) is the connection point.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDispatch)]
    public sealed class ShellFolderViewEventsSink {
        private readonly ExplorerBrowser browser;
        private object viewDispatch;
        private IConnectionPoint connectionPoint;
        /// <summary>
        /// Given by Advise; Unadvise needs it to end this connection.
        /// </summary>
        private int cookie;

        internal ShellFolderViewEventsSink(ExplorerBrowser browser) {
            this.browser = browser;
        }

        internal void ConnectToView(IShellView psv) {
            DisconnectFromView();
            if(psv == null || psv.GetItemObject(SVGIO.BACKGROUND, COMGUIDS.IID_IDispatch, out viewDispatch) != HRESULT.S_OK) {
                return;
            }
            // A dispatch object that is no container stays held without events until the next
            // disconnect.
            if(viewDispatch is IConnectionPointContainer container) {
                Guid iid = COMGUIDS.DIID_DShellFolderViewEvents;
                try {
                    container.FindConnectionPoint(ref iid, out connectionPoint);
                    connectionPoint.Advise(this, out cookie);
                }
                catch(COMException) {
                    // After a failure connectionPoint is null, so a later disconnect releases only
                    // viewDispatch.
                    connectionPoint = null;
                }
            }
        }

        internal void DisconnectFromView() {
            if(connectionPoint != null) {
                try {
                    // Errors from Unadvise are ignored so that the releases below still run.
                    connectionPoint.Unadvise(cookie);
                }
                catch(COMException) {
                }
                Marshal.ReleaseComObject(connectionPoint);
                connectionPoint = null;
            }
            if(viewDispatch != null) {
                Marshal.ReleaseComObject(viewDispatch);
                viewDispatch = null;
            }
        }

        /// <summary>
        /// The view calls these through IDispatch by DispId, so the numbers must match the event
        /// interface; the method names play no part.
        /// </summary>
        [DispId(200)]
        public void SelectionChanged() {
            browser.FireSelectionChanged();
        }

        [DispId(201)]
        public void FileListEnumDone() {
            browser.FireContentEnumerationComplete();
        }

        [DispId(204)]
        public bool BeginDrag() {
            browser.FireBeginDrag();
            return true;
        }

        [DispId(207)]
        public void ContentsChanged() {
            browser.FireContentChanged();
        }

        [DispId(220)]
        public void SelectedItemChanged() {
            browser.FireSelectedItemChanged();
        }
    }
}
