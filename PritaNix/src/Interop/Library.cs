/*
 * Opens or creates a Windows shell library and adds folders to it. A Library is built either from
 * a library name with a FileMode or from the ID list of an existing library. Each Add call creates
 * the IShellLibrary on first use, loads the existing library when one is targeted, adds every
 * available folder, and then saves or commits. The COM library and the shell item it was loaded
 * from or saved to are kept in fields and released together on Dispose or finalization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace PritaNix.Interop {
    internal sealed class Library : IDisposable {
        private bool disposed;
        FileMode mode;
        byte[] idlLibrary;
        IShellLibrary shellLibrary;
        IShellItem shellItemTarget;

        private const int STGM_READWRITE = 2;

        #region コンストラクタ
        public Library(string name, FileMode mode) {
            Name = name;
            this.mode = mode;
        }
        public Library(byte[] idlLibrary) {
            this.idlLibrary = idlLibrary;
            // A library given by ID list is always treated as existing, so Add loads it and then
            // commits.
            mode = FileMode.Append;
        }
        #endregion

        #region IDisposable
        ~Library() {
            Dispose(false);
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both the finalizer and Dispose release the COM objects; the disposed flag makes any
        /// second call do nothing.
        /// </summary>
        private void Dispose(bool disposing) {
            if(!disposed) {
                disposed = true;
                if(shellLibrary != null) {
                    Marshal.ReleaseComObject(shellLibrary);
                    shellLibrary = null;
                }
                if(shellItemTarget != null) {
                    Marshal.ReleaseComObject(shellItemTarget);
                    shellItemTarget = null;
                }
            }
        }
        #endregion

        public void Add(IEnumerable<byte[]> idls) {
            ThrowIfDisposed();
            // The order matters: the library object must exist before loading, and loading must
            // happen before folders are added so that they join the existing contents.
            createShellLibrary();
            if(idlLibrary != null) {
                loadFromIDL();
            }
            else if(!string.IsNullOrWhiteSpace(Name)) {
                // With a name, the existing library is loaded only in Append mode; any other mode
                // adds to an empty library object.
                if(mode == FileMode.Append) {
                    loadFromName();
                }
            }
            else {
                // With neither an ID list nor a name, a new library named "New library" is
                // created.
                mode = FileMode.CreateNew;
                Name = "New library";
            }

            addItemsToLibrary(idls);

            switch(mode) {
                case FileMode.CreateNew:
                    // LSF_MAKEUNIQUENAME lets the shell pick a free name when the requested one is
                    // taken, so Name is refreshed from the saved item's display name; a failed
                    // save leaves Name unchanged.
                    int hr = shellLibrary.Save(null, Name, LIBRARYSAVEFLAGS.LSF_MAKEUNIQUENAME, out shellItemTarget);
                    if(hr == MCR.S_OK) {
                        string newName;
                        shellItemTarget.GetDisplayName(ShellItemGetDisplayFlags.NormalDisplay, out newName);
                        Name = newName;
                    }
                    break;
                case FileMode.Append:
                    // A null target here means the named library was not found, so it is saved as
                    // a new one, and LSF_FAILIFTHERE stops an existing file from being
                    // overwritten. The Save result is not checked.
                    if(shellItemTarget == null)
                        shellLibrary.Save(null, Name, LIBRARYSAVEFLAGS.LSF_FAILIFTHERE, out shellItemTarget);
                    else
                        shellLibrary.Commit();
                    // Only CreateNew and Append reach a save; for other modes the added folders
                    // stay in the in-memory object.
                    break;
            }
        }

        private void createShellLibrary() {
            if(shellLibrary == null) {
                int hr = PInvoke.SHCreateLibrary(out shellLibrary);
                if(MCR.FAILED(hr)) {
                    throw new COMException("Failed to create ShellLibrary object.", hr);
                }
            }
        }

        private void loadFromIDL() {
            // Loading happens once, so later Add calls reuse the loaded target and end in Commit.
            if(shellItemTarget == null) {
                int hr = 0;
                using(ShellItem item = new ShellItem((byte[])idlLibrary, true)) {
                    hr = PInvoke.SHCreateItemFromIDList(item.PIDL, out shellItemTarget);
                    if(MCR.FAILED(hr)) {
                        throw new COMException("Failed to create ShellItem object.", hr);
                    }
                }
                // The library is opened read-write so that Commit can write changes back; an ID
                // list that does not point to a library fails here with a COMException.
                hr = shellLibrary.LoadLibraryFromItem(shellItemTarget, STGM_READWRITE);
                if(MCR.FAILED(hr)) {
                    throw new COMException("Failed to load a library. The idl might not point to a library.", hr);
                }
            }
        }

        /// <summary>
        /// Looks for Name + ".library-ms" in the user's Libraries known folder. Any failure along
        /// the way is silent and leaves shellItemTarget null, which Add treats as a library to be
        /// created.
        /// </summary>
        private void loadFromName() {
            if(shellItemTarget == null) {
                IShellFolder ppsf = null;
                IntPtr pIdlLibraries = IntPtr.Zero;
                IntPtr pidlChild = IntPtr.Zero;
                try {
                    if(PInvoke.SHGetKnownFolderIDList(COMGUIDS.FOLDERID_UsersLibraries, 0, IntPtr.Zero, out pIdlLibraries) == MCR.S_OK) {
                        IShellFolder psf = ShellMethods.GetFolder(pIdlLibraries);
                        if((ppsf = psf) != null) {
                            if(ppsf.ParseDisplayName(IntPtr.Zero, null, Name + ".library-ms", IntPtr.Zero, out pidlChild, IntPtr.Zero) == MCR.S_OK) {
                                using(ShellItem item = new ShellItem(PInvoke.ILCombine(pIdlLibraries, pidlChild), true)) {
                                    if(PInvoke.SHCreateItemFromIDList(item.PIDL, out shellItemTarget) == MCR.S_OK) {
                                        shellLibrary.LoadLibraryFromItem(shellItemTarget, STGM_READWRITE);
                                    }
                                }
                            }
                        }
                    }
                }
                finally {
                    // This cleanup runs on every path, including exceptions thrown by the COM
                    // calls above.
                    if(ppsf != null)
                        Marshal.ReleaseComObject(ppsf);
                    if(pIdlLibraries != IntPtr.Zero)
                        PInvoke.CoTaskMemFree(pIdlLibraries);
                    if(pidlChild != IntPtr.Zero)
                        PInvoke.CoTaskMemFree(pidlChild);
                }
            }
        }

        private void addItemsToLibrary(IEnumerable<byte[]> idls) {
            // Items that are unavailable or cannot be turned into an IShellItem are skipped
            // without error.
            foreach(byte[] idl in idls) {
                using(ShellItem item = new ShellItem(idl, true)) {
                    IShellItem si;
                    if(item.Available && PInvoke.SHCreateItemFromIDList(item.PIDL, out si) == MCR.S_OK) {
                        shellLibrary.AddFolder(si);
                        Marshal.ReleaseComObject(si);
                    }
                }
            }
        }

        public string Name {
            get;
            private set;
        }

        private void ThrowIfDisposed() {
            if(disposed) {
                throw new ObjectDisposedException("Library");
            }
        }
    }
}
