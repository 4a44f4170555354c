/*
 * Wraps a Windows Shell item identified by a PIDL, a native item ID list in COM task memory, and
 * exposes its path, display name, attributes, COM interfaces and link targets. Each constructor
 * produces that pidl from raw ID list bytes, a parsing name, another pidl, a COM IShellItem, a
 * folder view or a known folder GUID, optionally resolving network paths first. Most other members
 * derive their values lazily from the pidl and cache them in fields. Release frees the pidl and
 * the owned COM objects, and Dispose or the finalizer calls it once. ItemIDList carries raw ID
 * list bytes and converts to and from byte arrays.
 */
global using IDLWrapper = PritaNix.ShellItem;
using System;
using System.IO;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows.Markup;
using Microsoft.Win32;
using PritaNix.Interop;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using Interop = PritaNix.Interop;

namespace PritaNix
{
    /// <summary>
    /// Holds at most one native pidl, and Available reports whether one exists. The pidl is set
    /// only in constructors and cleared only by Release, so cached values such as path, display
    /// name and attribute masks describe the item the instance was built for.
    /// </summary>
    internal sealed class ShellItem : IDisposable
    {

        /// <summary>IDList of Desktop folder.</summary>
        public static readonly byte[] RootIDL = new byte[2];

        /// <summary>PIDL for Desktop folder.</summary>
        public static readonly ItemIDList RootItemIDList = (ItemIDList)new byte[2];

        /// <summary>This member IS owned by this class.</summary>
        private IntPtr pidl;

        /// <summary>This member IS owned by this class.</summary>
        private Interop.IShellItem comShellItem = null;

        /// <summary>This member is NOT owned by this class.</summary>
        private _IDropTarget dropTarget = null;

        /// <summary>This member is NOT owned by this class.</summary>
        private Interop.IShellItemArray shellItemArray = null;

        /// <summary>Instance of this member is NOT owned by this class (bytes is owned).</summary>
        private byte[] idl;

        // This member is NOT owned by this class.
        // If pidl is for an item under default namespace(Desktop),
        // its path (drive letter or UNC path).
        // If pidl is for a PBBrowser control (browse for folder dialog),
        // empty string (Length = 0).
        // If pidl is for a item in a alternative namespace, null.
        private string path;

        /// <summary>This member is NOT owned by this class.</summary>
        private string displayName;

        /// <summary>This member is NOT owned by this class.</summary>
        private string pathLinkTarget;

        private bool disposed = false;

        /// <summary>
        /// SFGAO masks filled by GetAttributes, GetAttributesCapabilities and GetAttributesOthers;
        /// each holds only the bits that were requested and that the shell confirmed for this item.
        /// </summary>
        private Interop.SFGAO attributes = 0;
        private Interop.SFGAO attributesCapabilities = 0;
        private Interop.SFGAO attrOthers = 0;

        /// <summary>
        /// Each flag is set before its query runs, so a failed query is not retried; the cached
        /// mask is then zero and the bit tests built on it return false.
        /// </summary>
        private bool fAttributes = false;
        private bool fAttributesCapabilities = false;
        private bool fAttrOthers = false;
        /// <summary>
        /// Set by the first read of W32Attributes; fSymbolicLink and fMountPoint are meaningful
        /// only after that read.
        /// </summary>
        private bool fW32Attributes = false;
        private bool fSymbolicLink = false;
        private bool fMountPoint = false;
        private FileAttributes w32Attributes;

        /// <summary>
        /// Copies the bytes into a new native pidl via CreateIDL and keeps the array itself as idl.
        /// With fValidate the shell is asked for SFGAO.VALIDATE, and if the item cannot be
        /// validated the pidl is freed and both fields cleared, leaving Available false. Desktop
        /// and IsUnderLibrary pass false to skip this check.
        /// </summary>
        public ShellItem(byte[] idl, bool fValidate = true)
        {
            this.pidl = ShellMethods.CreateIDL(idl);
            if (this.pidl != IntPtr.Zero) {
                this.idl = idl;
                if (fValidate) {
                    SFGAO attributes = SFGAO.VALIDATE;
                    if (!ShellMethods.TryGetAttributes(this.pidl, ref attributes)) {
                        Marshal.FreeCoTaskMem(this.pidl);
                        this.pidl = IntPtr.Zero;
                        this.idl = null;
                    }
                }
            }
        }

        /// <summary>
        /// Strips quotes via PathString.Unquote, then parses the path into a pidl with
        /// SHParseDisplayName. The path is cached only when parsing returns zero; otherwise Path is
        /// worked out from the pidl when first read.
        /// </summary>
        public ShellItem(string path)
        {
            path = preProcessArg(path);
            if (!string.IsNullOrEmpty(path) && PInvoke.SHParseDisplayName(path, out this.pidl) == 0) {
                this.path = path;
            }
        }

        /// <summary>
        /// With fOwn the caller's pidl is adopted and later freed by Release; otherwise a clone is
        /// taken so the caller keeps and frees its own. A zero pidl with fOwn false leaves the
        /// instance unavailable.
        /// </summary>
        public ShellItem(IntPtr pidl, bool fOwn = true)
        {
            if (fOwn) {
                this.pidl = pidl;
            }
            else if (pidl != IntPtr.Zero) {
                this.pidl = PInvoke.ILClone(pidl);
            }
        }

        /// <summary>
        /// ILCombine allocates a new absolute pidl and does not take over either argument, so the
        /// caller still frees both.
        /// </summary>
        public ShellItem(IntPtr pidlFolder, IntPtr pidlRelative)
        {
            this.pidl = PInvoke.ILCombine(pidlFolder, pidlRelative);
        }

        /// <summary>
        /// Converts both byte lists to temporary native pidls, combines them only when both exist,
        /// then frees the temporaries; if either conversion fails the instance stays unavailable.
        /// </summary>
        public ShellItem(ItemIDList idlParent, ItemIDList idlRelative)
        {
            IntPtr a = ShellMethods.CreateIDL((byte[])idlParent);
            IntPtr b = ShellMethods.CreateIDL((byte[])idlRelative);
            if (a != IntPtr.Zero && b != IntPtr.Zero) {
                this.pidl = PInvoke.ILCombine(a, b);
            }
            if (a != IntPtr.Zero) {
                PInvoke.CoTaskMemFree(a);
            }
            if (b != IntPtr.Zero) {
                PInvoke.CoTaskMemFree(b);
            }
        }

        /// <summary>
        /// Builds the pidl from idl and computes path from it up front. When opt asks for
        /// resolution, Resolved is set and network paths go through Resolver with the timeout and
        /// owner window, and a failed resolve releases the pidl. SFGAO.VALIDATE is checked only
        /// when fValidate is set and the network branch was not taken. A null idl leaves every
        /// field unset.
        /// </summary>
        public ShellItem(byte[] idl, IntPtr hwnd, ResolveOption opt, int msecTimeout, bool fValidate = false)
        {
            this.idl = idl;
            if (this.idl != null) {
                pidl = ShellMethods.CreateIDL(this.idl);
                path = ShellMethods.GetPath(pidl);
                bool bValidate = false;
                if (opt != ResolveOption.None) {
                    Resolved = true;
                    if (PathString.IsNetwork(path)) {
                        using (Resolver res = new Resolver()) {
                            if (!res.Do(path, opt, msecTimeout, hwnd)) {
                                Release();
                            }
                            // Recorded whether or not resolution succeeded, so callers can tell
                            // that the user was shown a dialog.
                            ModalDialogShownWhileResolve = res.IsModalDialogShown;
                        }
                    }
                    else if (fValidate) {
                        bValidate = true;
                    }
                }
                else if (fValidate) {
                    bValidate = true;
                }
                if (bValidate) {
                    SFGAO att = SFGAO.VALIDATE;
                    if (!ShellMethods.TryGetAttributes(pidl, ref att)) {
                        Release();
                    }
                }
            }
        }

        /// <summary>
        /// Network paths with a resolve option go through Resolver and, on success with a non-empty
        /// IDL, use its bytes for the pidl; other paths, or any path when opt is None, are parsed
        /// with SHParseDisplayName. The path is stored before resolution, so Path returns the input
        /// even when no pidl results.
        /// </summary>
        public ShellItem(string path, IntPtr hwnd, ResolveOption opt, int msecTimeout)
        {
            path = preProcessArg(path);
            if (!string.IsNullOrEmpty(path)) {
                this.path = path;
                Resolved = (opt != ResolveOption.None);
                if (opt != ResolveOption.None && PathString.IsNetwork(this.path)) {
                    using (Resolver res = new Resolver()) {
                        if (res.Do(this.path, opt, msecTimeout, hwnd) && !ShellMethods.IsIDLNullOrEmpty(res.IDL)) {
                            this.idl = res.IDL;
                            this.pidl = ShellMethods.CreateIDL(this.idl);
                        }
                        ModalDialogShownWhileResolve = res.IsModalDialogShown;
                    }
                }
                else {
                    PInvoke.SHParseDisplayName(this.path, out this.pidl);
                }
            }
        }

        /// <summary>
        /// The pidl always comes from GetIDList and is owned here; the COM object itself is kept,
        /// and later released by Release, only when fOwn is true. Otherwise ComObject creates a
        /// separate instance on demand.
        /// </summary>
        public ShellItem(Interop.IShellItem comShellItem, bool fOwn = true)
        {
            if (comShellItem != null) {
                if (fOwn) {
                    this.comShellItem = comShellItem;
                }
                pidl = comShellItem.GetIDList();
            }
        }

        /// <summary>
        /// Get the current folder opened in <paramref name="folderView"/>.
        /// </summary>
        /// <param name="folderView"></param>
        public ShellItem(Interop.IFolderView folderView)
        {
            // The pidl returned through the out parameter is adopted and freed by Release.
            folderView.GetCurFolder(out pidl);
        }

        /// <summary>
        /// Return a new instance of ShellItem that owns the pidls of Desktop
        /// </summary>
        public static ShellItem Desktop {
            // Each read creates a new instance from the two-byte root list without validation, so
            // the caller must dispose it.
            get { return new ShellItem(ShellItem.RootIDL, false); }
        }

        /// <summary>
        /// Flags of zero and a null token request the folder for the current user; the resulting
        /// pidl is adopted and freed by Release.
        /// </summary>
        public ShellItem(Guid knownFolder)
        {
            PInvoke.SHGetKnownFolderIDList(knownFolder, 0, IntPtr.Zero, out pidl);
        }

        /// <summary>
        /// Same as the constructor ShellItem(byte[], IntPtr, ResolveOption, int),
        /// but use ResolveOption.UI and <paramref name="hwnd"/> to resolve the IDL.
        /// </summary>
        public static ShellItem Strict(ItemIDList idl, IntPtr hwnd)
        {
            // Passing fValidate true means the item is also checked with SFGAO.VALIDATE unless the
            // path is a network path.
            return new ShellItem(idl, hwnd, ResolveOption.UI, Config.ResolverLongTimeout, true);
        }

        public static ShellItem SimpleIDLIst(string path)
        {
            // The pidl from GetSimpleIDListFromPath is adopted, so the new instance frees it.
            return new ShellItem(ShellMethods.GetSimpleIDListFromPath(path, FileAttributes.Directory));
        }


        /// <summary>
        /// Adopts both arguments without copying; Clone and ResolveLink use it to carry an already
        /// known path over to the copy.
        /// </summary>
        private ShellItem(IntPtr pidl, string path)
        {
            this.pidl = pidl;
            this.path = path;
        }

        private static string preProcessArg(string path)
        {
            return PathString.Unquote(path);
        }

        /// <summary>
        /// A zero relative pidl yields an unavailable item. Otherwise the child gets a newly
        /// combined pidl, so the relative pidl is freed here only when fOwn hands it over; this
        /// instance's own pidl is not changed.
        /// </summary>
        public ShellItem BindToChild(IntPtr pidlRelative, bool fOwn = true)
        {
            if (pidlRelative == IntPtr.Zero) {
                return new ShellItem(IntPtr.Zero);
            }
            ShellItem child = new ShellItem(pidl, pidlRelative);
            if (fOwn) {
                PInvoke.CoTaskMemFree(pidlRelative);
            }
            return child;
        }

        /// <summary>
        /// Runs only when Dispose was not called, and then still frees the native memory through
        /// Release.
        /// </summary>
        ~ShellItem()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing. Managed strings and bytes are dropped
        /// only on explicit disposal; the finalizer path does only what Release does.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed) {
                Release();
                if (disposing) {
                    path = null;
                    displayName = null;
                    idl = null;
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Frees the pidl and the owned COM objects and clears path so no path is reported for a
        /// released item. Constructors call it when resolution or validation fails, which is why it
        /// does not set disposed; displayName and idl are left as they are.
        /// </summary>
        private void Release()
        {
            if (pidl != IntPtr.Zero) {
                PInvoke.CoTaskMemFree(pidl);
                pidl = IntPtr.Zero;
            }
            if (comShellItem != null) {
                QMarshal.ReleaseComObject(comShellItem);
                comShellItem = null;
            }
            if (dropTarget != null) {
                QMarshal.ReleaseComObject(dropTarget);
                dropTarget = null;
            }
            path = null;
        }

        /// <summary>
        /// Lets an instance be passed wherever a native pidl is expected; the pointer stays owned
        /// by the instance, so the instance must outlive its use.
        /// </summary>
        public static implicit operator IntPtr(ShellItem shellItem)
        {
            return (shellItem != null) ? shellItem.pidl : IntPtr.Zero;
        }

        /// <summary>
        /// Goes through IDL, which builds and caches the byte copy on first use.
        /// </summary>
        public static implicit operator ItemIDList(ShellItem shellItem)
        {
            return (shellItem != null) ? (ItemIDList)shellItem.IDL : null;
        }

        public Interop.IShellItem ComObject {
            // Returns the cached owned object, creating it on the first read; Release frees it.
            get { return CreateComObject(true); }
        }

        /// <summary>
        /// With fOwn the created object is cached in comShellItem and released by Release; with
        /// fOwn false each call returns a new object the caller must release. Returns null when
        /// there is no pidl or SHCreateItemFromIDList fails.
        /// </summary>
        private Interop.IShellItem CreateComObject(bool fOwn)
        {
            if (fOwn && comShellItem != null)
                return comShellItem;

            Interop.IShellItem unk;
            if (pidl != IntPtr.Zero && MCR.SUCCEEDED(PInvoke.SHCreateItemFromIDList(pidl, out unk))) {
                if (fOwn)
                    comShellItem = unk;
                return unk;
            }
            return null;
        }

        /// <summary>
        /// Compares through the desktop folder's CompareIDs, passing both items via the implicit
        /// IntPtr conversion. HRESULT_CODE keeps the low word, where zero means equal. fCanonical
        /// selects SHCIDS_CANONICALONLY, otherwise SHCIDS_ALLFIELDS compares every field. The
        /// desktop folder is released in finally on every path, including exceptions.
        /// </summary>
        public bool IsIdentical(ShellItem si, bool fCanonical = false)
        {
            Interop.IShellFolder desktop = null;
            try {
                PInvoke.SHGetDesktopFolder(out desktop);
                if (desktop != null) {
                    const int SHCIDS_CANONICALONLY = 0x10000000;
                    const int SHCIDS_ALLFIELDS = unchecked((int)0x80000000);
                    return (MCR.HRESULT_CODE(desktop.CompareIDs(
                        (IntPtr)(fCanonical ? SHCIDS_CANONICALONLY : SHCIDS_ALLFIELDS), this, si)) == 0);
                }
            }
            finally {
                if (desktop != null) {
                    Marshal.ReleaseComObject(desktop);
                }
            }
            return false;
        }

        /// <summary>
        /// Binds the item's UI object for IDropTarget through the owned COM object and caches it.
        /// If binding succeeds but the result is not an _IDropTarget, that object is released and
        /// null is returned; a failed bind also returns null, and the next read tries again.
        /// </summary>
        public _IDropTarget DropTarget {
            get {
                if (dropTarget != null) {
                    return dropTarget;
                }
                Interop.IShellItem unk = ComObject;
                if (unk != null) {
                    object preferredInst = null;
                    if (MCR.SUCCEEDED(unk.BindToHandler(IntPtr.Zero,
                        COMGUIDS.BHID_SFUIObject, COMGUIDS.IID_IDropTarget, out preferredInst))) {
                        dropTarget = preferredInst as _IDropTarget;
                        if (dropTarget != null) {
                            return dropTarget;
                        }
                    }
                    if (preferredInst != null) {
                        Marshal.ReleaseComObject(preferredInst);
                    }
                }
                return null;
            }
        }

        public Interop.IShellFolder ShellFolder {
            get { return ShellMethods.GetFolder(this); }
        }

        /// <summary>
        /// Built once from the single pidl and cached; Release does not touch it.
        /// </summary>
        public Interop.IShellItemArray ShellItemArray {
            get {
                if (shellItemArray != null) {
                    return shellItemArray;
                }
                if (pidl != IntPtr.Zero) {
                    shellItemArray = ShellMethods.CreateShellItemArray(pidl.AsArray());
                }
                return shellItemArray;
            }
        }

        public IntPtr PIDL {
            get { return pidl; }
        }

        /// <summary>
        /// Points inside this instance's pidl rather than to new memory, so it must not be freed
        /// and is valid only while this instance holds its pidl.
        /// </summary>
        public IntPtr LastPIDL {
            get {
                return (pidl == IntPtr.Zero) ? IntPtr.Zero : PInvoke.ILFindLastID(pidl);
            }
        }

        public ShellItem Parent {
            // Each read returns a new instance that owns a pidl from GetParentIDL, so the caller
            // disposes it, as SetToClipboard does.
            get { return new ShellItem(ShellMethods.GetParentIDL(pidl)); }
        }

        public byte[] IDL {
            get {
                // Bytes given to a constructor are returned as they are; otherwise the pidl is
                // copied into a new array on first use and cached.
                if (idl == null && pidl != IntPtr.Zero) {
                    idl = ShellMethods.GetIDLData(pidl);
                }
                return idl;
            }
        }

        public ItemIDList ItemIDList {
            get { return (ItemIDList)IDL; }
        }

        public string Path {
            get {
                // Computed from the pidl and cached; a null result is computed again on the next
                // read.
                if (path == null && pidl != IntPtr.Zero) {
                    path = ShellMethods.GetPath(pidl);
                }
                return path;
            }
        }

        public string DisplayName {
            get {
                // Cached after the first non-null result; a null result is fetched again on the
                // next read.
                if (displayName == null && pidl != IntPtr.Zero) {
                    displayName = ShellMethods.GetDisplayName(pidl, true);
                }
                return displayName;
            }
        }

        public bool Available {
            get { return (pidl != IntPtr.Zero); }
        }

        public bool ItemIDListAvailable {
            get { return !ShellMethods.IsIDLNullOrEmpty(IDL); }
        }

        public bool HasPath {
            // Reading Path fills the field, so path can be read directly right after; an empty
            // path counts as no path.
            get { return (Path != null && path.Length > 0); }
        }

        public bool ModalDialogShownWhileResolve {
            get;
            private set;
        }

        public bool IsDesktop {
            get {
                // True only for the two-byte all-zero list, the same form as RootIDL and
                // ItemIDList.Root.
                byte[] idl = IDL;
                return (idl != null && idl.Length == 2 && idl[0] == 0 && idl[1] == 0);
            }
        }


        /// <summary>
        /// Builds an unvalidated item from the bytes, gets the libraries known folder pidl and
        /// wraps it in a ShellItem only so it is freed. ILIsParent with false accepts an ancestor
        /// at any depth, and the CompareIDs test excludes the libraries folder itself, so that
        /// folder returns false while items below it return true.
        /// </summary>
        public static bool IsUnderLibrary(byte[] idl)
        {
            using (ShellItem si = new ShellItem(idl, false)) {
                if (si.Available) {
                    IntPtr pidl;
                    if (PInvoke.SHGetKnownFolderIDList(
                        COMGUIDS.FOLDERID_UsersLibraries, 0, IntPtr.Zero, out pidl) == 0) {
                        using (new ShellItem(pidl)) {
                            return (PInvoke.ILIsParent(pidl, si.PIDL, false) &&
                                !ShellMethods.CompareIDs(pidl, si.PIDL, null));
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compare only pidls.
        /// </summary>
        public bool Compare(ShellItem other)
        {
            // Returns false whenever either pidl is missing, even when both are; other must not be
            // null.
            return (pidl != IntPtr.Zero && other.pidl != IntPtr.Zero && ShellMethods.CompareIDs(pidl, other.pidl, null));
        }

        /// <summary>
        /// Returns a new instance of this class which owns a clone of the instance's pidl.
        /// </summary>
        public ShellItem Clone()
        {
            // The clone carries the cached path but not idl, displayName or attribute caches,
            // which it computes again on demand.
            return (pidl == IntPtr.Zero) ? new ShellItem(IntPtr.Zero) : new ShellItem(PInvoke.ILClone(pidl), this.path);
        }

        public bool Resolved {
            get; private set;
        }

        public bool SetToClipboard(bool fCut, IntPtr hwnd)
        {
            // Checks CanMove for a cut or CanCopy for a copy first, and a disallowed item plays
            // the asterisk sound and returns false. Otherwise the parent folder and this item's
            // last ID are put on the clipboard, and the cut or copy sound plays only when that
            // succeeds.
            if (fCut ? this.CanMove : this.CanCopy) {
                using (ShellItem parent = this.Parent) {
                    if (parent.Available && ShellMethods.SetClipboardFileDropPaths(parent, LastPIDL.AsArray(), fCut, hwnd)) {
                        FileOperationSound.Play(fCut ? OperationSound.Cut : OperationSound.Copy);
                        return true;
                    }
                }
            }
            else {
                System.Media.SystemSounds.Asterisk.Play2();
            }
            return false;
        }

        public bool PasteInto(OperationLogger.LogSite site = OperationLogger.LogSite.Unknown)
        {
            return Interop.ShellFileOperation.PasteTo(this, site, null);
        }


        private bool GetAttributes()
        {
            // Requests only the listed bits, and TryGetAttributes narrows the mask to those that
            // apply. The flag is set before the call so a failure stays cached as a zero mask.
            this.fAttributes = true;
            this.attributes = SFGAO.STORAGE | SFGAO.DROPTARGET | SFGAO.LINK | SFGAO.STREAM |
                SFGAO.BROWSABLE | SFGAO.FILESYSANCESTOR | SFGAO.FOLDER | SFGAO.FILESYSTEM;
            if (ShellMethods.TryGetAttributes(pidl, ref this.attributes)) {
                return true;
            }
            this.attributes = 0;
            return false;
        }

        private bool GetAttributesCapabilities()
        {
            // Same pattern as GetAttributes, for the capability bits read by the Can properties,
            // IsReadOnly and HasPropertySheet.
            this.fAttributesCapabilities = true;
            this.attributesCapabilities = SFGAO.CANCOPY | SFGAO.CANMOVE | SFGAO.CANLINK |
                SFGAO.CANRENAME | SFGAO.CANDELETE | SFGAO.HASPROPSHEET | SFGAO.READONLY;
            if (ShellMethods.TryGetAttributes(pidl, ref this.attributesCapabilities)) {
                return true;
            }
            this.attributesCapabilities = 0;
            return false;
        }

        private bool GetAttributesOthers()
        {
            // Same pattern, requesting only SFGAO.REMOVABLE for IsRemovable.
            this.fAttrOthers = true;
            this.attrOthers = SFGAO.REMOVABLE;
            if (ShellMethods.TryGetAttributes(pidl, ref this.attrOthers)) {
                return true;
            }
            this.attrOthers = 0;
            return false;
        }

        public bool IsFolder {
            get { return ((fAttributes || GetAttributes()) && ((attributes & SFGAO.FOLDER) == SFGAO.FOLDER)); }
        }

        public bool IsLink {
            get { return ((fAttributes || GetAttributes()) && ((attributes & SFGAO.LINK) == SFGAO.LINK)); }
        }

        public bool IsFileSystem {
            get { return ((fAttributes || GetAttributes()) && ((attributes & SFGAO.FILESYSTEM) == SFGAO.FILESYSTEM)); }
        }

        public bool IsFileSystemFile {
            get {
                // Checks the disk rather than SFGAO bits; any exception raised during the check
                // yields false.
                try {
                    return (!String.IsNullOrEmpty(Path) && System.IO.File.Exists(Path));
                }
                catch {
                }
                return false;
            }
        }
        public bool IsFileSystemDirectory {
            get {
                try {
                    return (!String.IsNullOrEmpty(Path) && System.IO.Directory.Exists(Path));
                }
                catch {
                }
                return false;
            }
        }

        public bool IsFileSystemAncestor {
            get { return ((fAttributes || GetAttributes()) && ((attributes & SFGAO.FILESYSANCESTOR) == SFGAO.FILESYSANCESTOR)); }
        }

        public bool IsDropTarget {
            get {
                // When the item lacks DROPTARGET but its pidl size is 2, the bit is added to the
                // cached mask, so later reads return true without repeating the size check.
                if (fAttributes || GetAttributes()) {
                    if ((attributes & SFGAO.DROPTARGET) == SFGAO.DROPTARGET) {
                        return true;
                    }
                    // If the pidl for a FileSystem item has only two bytes, it is for
                    // either drive root or My Computer. These two items are drop targets.
                    if (PInvoke.ILGetSize(this.pidl) == 2u) {
                        attributes |= SFGAO.DROPTARGET;
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsStream {
            get {
                return ((fAttributes || GetAttributes()) && ((attributes & SFGAO.STREAM) == SFGAO.STREAM));
            }
        }

        public bool IsStorage {
            get {
                return ((fAttributes || GetAttributes()) && ((attributes & SFGAO.STORAGE) == SFGAO.STORAGE));
            }
        }

        public bool IsBrowsable {
            get {
                return ((fAttributes || GetAttributes()) && ((attributes & SFGAO.BROWSABLE) == SFGAO.BROWSABLE));
            }
        }

        public bool CanCopy {
            get {
                return ((fAttributesCapabilities || GetAttributesCapabilities()) && ((attributesCapabilities & SFGAO.CANCOPY) == SFGAO.CANCOPY));
            }
        }

        public bool CanMove {
            get {
                return ((fAttributesCapabilities || GetAttributesCapabilities()) && ((attributesCapabilities & SFGAO.CANMOVE) == SFGAO.CANMOVE));
            }
        }

        public bool CanLink {
            get {
                return ((fAttributesCapabilities || GetAttributesCapabilities()) && ((attributesCapabilities & SFGAO.CANLINK) == SFGAO.CANLINK));
            }
        }

        public bool CanRename {
            get {
                return ((fAttributesCapabilities || GetAttributesCapabilities()) && ((attributesCapabilities & SFGAO.CANRENAME) == SFGAO.CANRENAME));
            }
        }

        public bool CanDelete {
            get {
                return ((fAttributesCapabilities || GetAttributesCapabilities()) && ((attributesCapabilities & SFGAO.CANDELETE) == SFGAO.CANDELETE));
            }
        }

        public bool IsReadOnly {
            get {
                // Unlike the other capability tests, a failed first capability query reads as
                // read-only.
                return (!fAttributesCapabilities && !GetAttributesCapabilities() || (attributesCapabilities & SFGAO.READONLY) == SFGAO.READONLY);
            }
        }

        public bool HasPropertySheet {
            get {
                return ((fAttributesCapabilities || GetAttributesCapabilities()) && ((attributesCapabilities & SFGAO.HASPROPSHEET) == SFGAO.HASPROPSHEET));
            }
        }

        public bool IsRemovable {
            get {
                return ((fAttrOthers || GetAttributesOthers()) && ((attrOthers & SFGAO.REMOVABLE) == SFGAO.REMOVABLE));
            }
        }


        /// <summary>
        /// Read once with FindFirstFile on Path and cached even when Path is missing or the search
        /// fails, which leaves no flags set. For a directory reparse point, the reparse tag
        /// reported in dwReserved0 is matched against two tag values to set fSymbolicLink or
        /// fMountPoint.
        /// </summary>
        public FileAttributes W32Attributes {
            get {
                if (!fW32Attributes) {
                    fW32Attributes = true;
                    if (HasPath) {
                        WIN32_FIND_DATA wfd = new WIN32_FIND_DATA();
                        IntPtr sh = PInvoke.FindFirstFile(this.Path, ref wfd);
                        if (sh != W32.INVALID_HANDLE_VALUE) {
                            this.w32Attributes = wfd.dwFileAttributes;
                            if (w32AttributesIsReparsePoint(this.w32Attributes)) {
                                fSymbolicLink = wfd.dwReserved0 == unchecked((int)0xA000000C);
                                fMountPoint = wfd.dwReserved0 == unchecked((int)0xA0000003);
                            }
                            PInvoke.FindClose(sh);
                        }
                    }
                }
                return w32Attributes;
            }
        }

        public bool IsReadyIfDrive {
            get {
                // Paths that are not drives, and any exception from DriveMonitor, count as ready.
                if (PathString.IsDrive(this.Path)) {
                    try {
                        return DriveMonitor.IsReady(path);
                    }
                    catch {
                    }
                }
                return true;
            }
        }

        public bool IsCompressedFolderRoot {
            get {
                // All four bits come from the same cached mask, so at most one shell query is
                // made.
                return this.IsFolder && this.IsBrowsable && this.IsStream && this.IsFileSystem;
            }
        }

        public bool Validate()
        {
            // Clears the two main attribute caches so the next property read queries again, then
            // runs a fresh SFGAO.VALIDATE check; the removable and Win32 attribute caches are
            // kept.
            fAttributes = fAttributesCapabilities = false;
            this.attributes = this.attributesCapabilities = 0;
            SFGAO att = SFGAO.VALIDATE;
            return ShellMethods.TryGetAttributes(pidl, ref att);
        }


        /// <summary>
        /// Junctions and directory symbolic links are followed through their reparse target, and
        /// the link counts as dead when that target yields no pidl. Paths that PathString does not
        /// treat as resolvable are reported alive without resolving. Other links go through
        /// GetLinkTarget, which may show UI owned by hwndDialogParent, and the target pidl is freed
        /// in finally. TargetPath then holds the target found by either route.
        /// </summary>
        public bool IsDeadLink(IntPtr hwndDialogParent, ResolveOption resolveOption)
        {
            if (IsLink) {
                IntPtr pidlTarget = IntPtr.Zero;
                try {
                    if (IsJunction || IsSymbolicLink) {
                        // Determine if Path is a symbolic link or a junction point
                        ReparsePoint rp = new ReparsePoint(Path);
                        pathLinkTarget = rp.TargetPath;
                        using (ShellItem target = new ShellItem(pathLinkTarget, hwndDialogParent, resolveOption, Config.ResolverLongTimeout)) {
                            return !target.Available;
                        }
                    }
                    else if (HasPath && !PathString.IsResolvablePath(Path)) {
                        return false;
                    }
                    pidlTarget = ShellMethods.GetLinkTarget(pidl, hwndDialogParent, resolveOption, Config.ResolverLongTimeout, out pathLinkTarget);
                    return (pidlTarget == IntPtr.Zero);
                }
                finally {
                    if (pidlTarget != IntPtr.Zero) {
                        PInvoke.CoTaskMemFree(pidlTarget);
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Returns a new instance the caller disposes: the reparse target, a copy of this item for
        /// paths that are not resolvable, the resolved link target, or for a non-link an
        /// unvalidated copy built from IDL. A zero result from GetLinkTarget yields an unavailable
        /// instance.
        /// </summary>
        public ShellItem ResolveLink(IntPtr hwnd, ResolveOption resolveOption, int msecTimeout)
        {
            if (IsLink) {
                if (IsJunction || IsSymbolicLink) {
                    // Determine if Path is a symbolic link or a junction point
                    ReparsePoint rp = new ReparsePoint(Path);
                    pathLinkTarget = rp.TargetPath;
                    return new ShellItem(pathLinkTarget, hwnd, resolveOption, msecTimeout);
                }
                if (HasPath && !PathString.IsResolvablePath(Path)) {
                    return new ShellItem(PInvoke.ILClone(pidl), this.path);
                }
                return new ShellItem(ShellMethods.GetLinkTarget(pidl, hwnd, resolveOption, msecTimeout, out pathLinkTarget));
            }
            return new ShellItem(this.IDL, false);
        }

        public bool IsSymbolicLink {
            get { return w32AttributesIsReparsePoint(W32Attributes) && fSymbolicLink; }
        }

        public bool IsJunction {
            get { return w32AttributesIsReparsePoint(W32Attributes) && fMountPoint; }
        }

        public string TargetPath {
            get { return pathLinkTarget; }
            private set { pathLinkTarget = value; }
        }

        /// <summary>
        /// Requires both ReparsePoint and Directory, so a reparse point that is not a directory
        /// gives false, and IsSymbolicLink and IsJunction report false for it.
        /// </summary>
        private static bool w32AttributesIsReparsePoint(FileAttributes att)
        {
            return (att & (FileAttributes.ReparsePoint | FileAttributes.Directory)) == (FileAttributes.ReparsePoint | FileAttributes.Directory);
        }

        /// <summary>
        /// Applies the same network resolution as the resolving constructors after construction; a
        /// path that is not a network path only sets Resolved. A failed resolve releases the pidl.
        /// </summary>
        public void ResolveNetwork(IntPtr hwnd, ResolveOption opt, int msecTimeout)
        {
            Resolved = true;
            if (PathString.IsNetwork(path)) {
                using (Resolver res = new Resolver()) {
                    if (!res.Do(path, opt, msecTimeout, hwnd)) {
                        Release();
                    }
                    ModalDialogShownWhileResolve = res.IsModalDialogShown;
                }
            }
        }
    }

    /// <summary>
    /// Small utility class for I/O byte[] of IDL
    /// </summary>
    internal sealed class ItemIDList
    {
        /// <summary>
        /// May be null; the byte[] conversion then returns an empty array instead.
        /// </summary>
        private byte[] idl;

        private ItemIDList(byte[] idl)
        {
            this.idl = idl;
        }

        /// <summary>
        /// A null wrapper converts to null, while a wrapper around null bytes converts to an empty
        /// array, so callers can tell the two apart.
        /// </summary>
        public static implicit operator byte[](ItemIDList itemIDList)
        {
            return (itemIDList != null) ? (itemIDList.idl ?? (new byte[0])) : null;
        }

        /// <summary>
        /// Wraps the same array instance, so later changes to the array show through the wrapper.
        /// </summary>
        public static explicit operator ItemIDList(byte[] idl)
        {
            return new ItemIDList(idl);
        }

        public bool IsValid {
            get { return !ShellMethods.IsIDLNullOrEmpty(idl); }
        }

        public static ItemIDList Root {
            // Each read builds a fresh two-byte array, so no caller can alter a shared root list.
            get { return (ItemIDList)new byte[2]; }
        }

        public bool IsRoot {
            get { return (idl != null && idl.Length == 2 && idl[0] == 0 && idl[1] == 0); }
        }
    }
}
