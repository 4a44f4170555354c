/*
 * Binds a shell item to its parent shell folder, then asks that folder either which drag-and-drop
 * effects the item allows or for a data object that describes it. The base class holds the parent
 * folder, the item's child ID and the item, and BindToParent must run before either query. Dispose
 * releases the folder and the item first, then lets the subclass release whatever it created.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PritaNix.Interop;
using COMTYPES = System.Runtime.InteropServices.ComTypes;

namespace PritaNix {
    internal abstract class ShellObjectFactory : IDisposable {
        private Boolean disposed;
        protected IShellFolder shellFolder;
        protected ShellItem shellItem;
        protected IntPtr pidl;
        protected abstract void ReleaseObjects();

        public ShellObjectFactory(ShellItem shellItem) {
            this.shellItem = shellItem;
        }

        protected void BindToParent() {
            if(!Bound && shellItem.Available) {
                if(ShellMethods.TryBindToParent(shellItem, out shellFolder, out pidl)) {
                    // Bound becomes true only when both the folder and the child ID came back, so
                    // a failed or partial bind is tried again on the next call.
                    Bound = (shellFolder != null && pidl != IntPtr.Zero);
                }
            }
        }

        protected Boolean Bound { get; private set; }

        public DragDropEffects GetAllowedEffects(DragDropEffects allowedEffects) {
            BindToParent();
            if(Bound) {
                // DragDropEffects Copy, Move and Link share the low three bits with SFGAO CANCOPY,
                // CANMOVE and CANLINK, so the requested effects are cast straight into the
                // attribute mask and the answer is masked back with 0x7.
                SFGAO mode = (SFGAO)allowedEffects;
                var hr = shellFolder.GetAttributesOf(1, pidl.AsArray(), ref mode);
                if(hr == 0) {
                    // An ID list whose total size is 2 forces the answer to link only, whatever
                    // the folder reported.
                    if(PInvoke.ILGetSize(shellItem.PIDL) == 2) { // root paths (\\ \\machine wsl$ etc)
                        mode = SFGAO.CANLINK;
                    }
                    return (DragDropEffects)((UInt32)mode & 0x7);
                }
            }
            return DragDropEffects.None;
        }

        ~ShellObjectFactory() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(Boolean disposing) {
            if(!disposed) {
                ReleaseObjectsInternal();
                ReleaseObjects();
                disposed = true;
            }
        }

        private void ReleaseObjectsInternal() {
            if(shellFolder != null) {
                Marshal.ReleaseComObject(shellFolder);
                shellFolder = null;
            }
            if(shellItem != null) {
                shellItem.Dispose();
                shellItem = null;
            }
        }
    }

    internal sealed class DataObjectFactory : ShellObjectFactory {
        private COMTYPES.IDataObject dataObject;
        public DataObjectFactory(ShellItem shellItem) : base(shellItem) { }

        /// <summary>
        /// Returns the item's data object, or null when binding or the folder query fails; the
        /// object stays owned by this factory and is released on Dispose, so callers must not use
        /// it afterwards.
        /// </summary>
        public COMTYPES.IDataObject Create() {
            BindToParent();
            if(Bound && shellFolder.GetDataObjectOf(pidl.AsArray(), out dataObject)) {
                return dataObject;
            }
            return null;
        }

        protected override void ReleaseObjects() {
            if(dataObject != null) {
                QMarshal.ReleaseComObject(dataObject);
                dataObject = null;
            }
        }
    }
}
