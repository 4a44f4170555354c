/*
 * Runs shell copy, move, link, shortcut-paste and delete operations through IFileOperation, along
 * with the callbacks attached to them. PasteTo, CopyFrom and CopySelection build a
 * ShellFileOperationArgs and an item array and hand both to Copy. Copy turns the items into PIDLs
 * and queues the work on a shared STA scheduler, so callers release their arrays as soon as it
 * returns. The queued task attaches a progress sink that forwards item events to the args'
 * handlers and calls operationFinishCallback at the end. Delete instead runs synchronously and
 * refuses to start while another delete is in progress.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Schedulers;
using System.Windows.Forms;
using QTPlugin;
using QTPlugin.Interop;
using IO = System.IO;
using Scts = PritaNix.Scts;

namespace PritaNix.Interop {
    using Forms = System.Windows.Forms;

    /// <summary>
    /// Holds the settings for one Copy call; each instance creates its own start time and its own
    /// OperationHashBag.
    /// </summary>
    internal sealed class ShellFileOperationArgs {
        public ShellFileOperationArgs(Boolean fCopy = true,
                                      FileOperationEventHandler postOperation = null,
                                      FileOperationFinishedEventHandler operationFinished = null,
                                      OperationLogger.LogSite site = OperationLogger.LogSite.Unknown,
                                      FileOperationCollision collision = FileOperationCollision.Default) {
            Copy              = fCopy;
            PostOperation     = postOperation;
            OperationFinished = operationFinished;
            Site              = site;
            Collision         = collision;
            // Taken at construction, not when the queued task starts; operationFinishCallback
            // measures elapsed time from it to decide on the completion sound.
            StartTime         = DateTime.Now;
            // Typed as Object so the sink can pass it through as untyped operation data; handlers
            // cast it back with as.
            OperationData     = new OperationHashBag();
            // CheckHashOnPreMoveCallback yields null, and adding a null handler to the sink's
            // event adds nothing.
            PreOperation      = ShellFileOperation.CheckHashOnPreMoveCallback;
        }

        public Boolean Copy { get; private set; }

        public DateTime StartTime { get; set; }

        public OperationLogger.LogSite Site { get; set; }

        public FileOperationCollision Collision { get; set; }

        public Object OperationData { get; private set; }

        public FileOperationEventHandler PreOperation { get; set; }

        public FileOperationEventHandler PostOperation { get; set; }

        public FileOperationFinishedEventHandler OperationFinished { get; set; }
    }

    /// <summary>
    /// Scratch space for hash-checking handlers: Paths records source hashes by path, and Errors
    /// records the mismatched pairs that operationFinishCallback reports.
    /// </summary>
    internal sealed class OperationHashBag {
        public class PathAndHash {
            public string NewPath { get; set; }
            public string OldPath { get; set; }
            public string NewHash { get; set; }
            public string OldHash { get; set; }
        }

        public OperationHashBag() {
            Paths  = new List<PathAndHash>();
            Errors = new List<PathAndHash>();
        }

        public List<PathAndHash> Paths { get; private set; }

        public List<PathAndHash> Errors { get; private set; }
    }

    internal static class ShellFileOperation {
        private const Int32 THRESHOLD_PLAYSOUND_SECOND = 6;
        private const Int64 THRESHOLD_SHOWFORM = 52428800L;
        /// <summary>
        /// Created on the first Copy, with one STA thread per processor; copy tasks beyond that
        /// count wait in the scheduler's queue.
        /// </summary>
        private static readonly Lazy<StaTaskScheduler> staScheduler = new Lazy<StaTaskScheduler>(() => new StaTaskScheduler(Environment.ProcessorCount));

        /// <summary>
        /// Returns as soon as the work is queued, and completion is seen only through the sink
        /// callbacks. sia and siTarget are read before this returns, so callers may release them
        /// right afterwards.
        /// </summary>
        public static void Copy(IShellItemArray sia, ShellItem siTarget, ShellFileOperationArgs arg) {
            if(arg == null) {
                throw new ArgumentNullException("arg");
            }
            // The PIDLs are copied out now because callers release sia right after this returns,
            // possibly before the task has started.
            var items   = sia.ExtractToPidl();
            // The target PIDL is cloned for the same reason, and the clone is wrapped in a
            // ShellItem inside the task.
            var pidlTarget = PInvoke.ILClone((IntPtr)siTarget);
            Task.Factory.StartNew(() => {
                IShellItemArray contentsSia;
                // Rebuilds an item array from the PIDLs on the STA worker thread, so that thread
                // owns the COM array passed to IFileOperation.
                PInvoke.SHCreateShellItemArrayFromIDLists(items.Count, items.ToArray(), out contentsSia);
                if(contentsSia != null) {
                    using(var target = new ShellItem(pidlTarget, true)) {
                        IFileOperation opi = null;
                        try {
                            opi = ShellMethods.CreateFileOperation();
                            if(opi != null) {
                                using(FileOperationProgressSink opiSink = new FileOperationProgressSink(true)) {
                                    // The args' start time and hash bag go to the sink, which
                                    // passes them back to the handlers and to
                                    // operationFinishCallback.
                                    opiSink.Site = arg.Site;
                                    opiSink.StartTime = arg.StartTime;
                                    opiSink.Operationdata = arg.OperationData;
                                    opiSink.PreOperation += arg.PreOperation;
                                    opiSink.PostOperation += arg.PostOperation;
                                    opiSink.OperationsFinished += operationFinishCallback;

                                    Int32 opiSinkCookie;
                                    // The cookie is kept so the sink can be detached in the
                                    // finally block below.
                                    opi.Advise(opiSink, out opiSinkCookie);

                                    Int32 opiOpResult = 0;
                                    // CopyItems and MoveItems only queue the work; nothing changes
                                    // on disk until PerformOperations runs.
                                    if(arg.Copy) {
                                        opiOpResult = opi.CopyItems(contentsSia, target.ComObject);
                                    }
                                    else {
                                        opiOpResult = opi.MoveItems(contentsSia, target.ComObject);
                                    }

                                    // Flags are set after queuing but before PerformOperations,
                                    // which is when they take effect. Rename is what PasteTo asks
                                    // for when items are pasted into their own folder, so each
                                    // copy gets a new name. Default leaves the object's flags
                                    // untouched.
                                    if(arg.Collision == FileOperationCollision.Rename) {
                                        opi.SetOperationFlags(NativeFileOperationFlags.FOF_RENAMEONCOLLISION | NativeFileOperationFlags.FOF_ALLOWUNDO | NativeFileOperationFlags.FOF_NOCONFIRMMKDIR);
                                    }

                                    try {
                                        // If queuing failed, PerformOperations is skipped, but the
                                        // sink is still unadvised.
                                        if(MCR.SUCCEEDED(opiOpResult)) {
                                            opi.PerformOperations();
                                        }
                                    }
                                    finally {
                                        // Runs even if PerformOperations throws, so the sink is
                                        // detached before the using block disposes it.
                                        opi.Unadvise(opiSinkCookie);
                                    }
                                }
                            }
                        }
                        catch(Exception ex) {
                            // Nothing awaits this task, so a failure on the worker thread is shown
                            // in a message box rather than propagated.
                            MessageBox.Show(ex.ToString());
                        }
                        finally {
                            if(opi != null) {
                                Marshal.ReleaseComObject(opi);
                            }
                            // The PIDLs taken before queuing are freed here, once the array built
                            // from them has been used.
                            items.FreePidls();
                            if(contentsSia != null) {
                                Marshal.ReleaseComObject(contentsSia);
                            }
                        }
                    }
                }
            }, CancellationToken.None,
               TaskCreationOptions.None, staScheduler.Value);
        }

        /// <summary>
        /// Delegates to ShellMethods.CanDropTo with no modifier keys and only the Link effect
        /// allowed, and returns its result; the effect it reports back is discarded.
        /// </summary>
        public static Boolean Link(System.Runtime.InteropServices.ComTypes.IDataObject dataObject, ShellItem siTarget) {
            DragDropEffects actualEffect;
            return ShellMethods.CanDropTo(dataObject, siTarget, System.Windows.DragDropKeyStates.None, DragDropEffects.Link, out actualEffect, false);
        }

        /// <summary>
        /// Returns true once a paste has been queued, not when it finishes. Returns false when the
        /// clipboard has no file drop list, states no preferred effect, or yields no items.
        /// </summary>
        public static Boolean PasteTo(ShellItem siTarget, OperationLogger.LogSite site, FileOperationEventHandler postOperation) {
            if(ShellMethods.ClipboardContainsFileDropList(true, true)) {
                // Combining with a null postOperation leaves just the default handlers, so callers
                // may pass null.
                postOperation += DefaultPostOperationsCallback;
                DragDropEffects preferred = ShellMethods.GetPreferredDropEffectFromClipboard();
                if(preferred != DragDropEffects.None) {
                    // Only an exact Copy effect copies; Move, or a combination such as Copy|Link,
                    // is performed as a move.
                    Boolean fCopy = (preferred == DragDropEffects.Copy);
                    // Clipboard.GetData()にアクセスし続けると落ちるのでSHLで取得
                    // http://support.microsoft.com/kb/955402/ja
                    System.Runtime.InteropServices.ComTypes.IDataObject idoData = null;
                    IShellItemArray siaFromIDataObj = null;
                    try {
                        // If the clipboard object cannot be obtained, control skips to the finally
                        // block and the method returns false.
                        if(PInvoke.OleGetClipboard(out idoData) == 0 && idoData != null) {
                            if(fCopy) {
                                var pidlFromIDataObj = idoData.ExtractToPidl();
                                try {
                                    var copyFragments    = new List<IntPtr>();
                                    var nocopyFragments = new List<IntPtr>();
                                    // ドロップ先がドロップ元の子である場合はコピー途中で自分自身内に無限にコピーを作り出すので
                                    // "コピーの"コピーであることが分からない厨クラスは例外処理して別操作にする。
                                    // 厨クラス側がこのループに引っかからなければ、以下の「SHCreateShellItemArrayFromDataObject()」で
                                    // 「"コピーの"コピー」であることが分かる
                                    foreach(var pidlFragment in pidlFromIDataObj) {
                                        // True when the target is the immediate parent of the
                                        // item, that is, the item is being pasted back into its
                                        // own folder. Example: with target C:\A and clipboard
                                        // items C:\A\x.txt and C:\B\y.txt, x.txt goes to
                                        // copyFragments and y.txt to nocopyFragments.
                                        if(PInvoke.ILIsParent((IntPtr)siTarget, pidlFragment, true)) {
                                            // copy to subfolder
                                            copyFragments.Add(pidlFragment);
                                        }
                                        else {
                                            // completely different path
                                            nocopyFragments.Add(pidlFragment);
                                        }
                                    }
                                    // The split is used only when some item lives in the target
                                    // folder; otherwise control falls through to the single
                                    // whole-clipboard copy below.
                                    if(copyFragments.Count > 0) {
                                        IShellItemArray copySia = null;
                                        IShellItemArray nocopySia = null;
                                        try {
                                            PInvoke.SHCreateShellItemArrayFromIDLists(copyFragments.Count, copyFragments.ToArray(), out copySia);
                                            if(copySia != null) {
                                                // Items pasted into their own folder use Rename so
                                                // that each copy gets a new name instead of
                                                // colliding with its source.
                                                Copy(copySia, siTarget, new ShellFileOperationArgs(fCopy, postOperation, null, site, FileOperationCollision.Rename));
                                            }
                                            // どちらが先か速度の点で確定できない。とりあえずコピー用から。
                                            PInvoke.SHCreateShellItemArrayFromIDLists(nocopyFragments.Count, nocopyFragments.ToArray(), out nocopySia);
                                            if(nocopySia != null) {
                                                // The remaining items use the default collision
                                                // handling; if no array is produced for them, this
                                                // step is skipped.
                                                Copy(nocopySia, siTarget, new ShellFileOperationArgs(fCopy, postOperation, null, site, FileOperationCollision.Default));
                                            }
                                            // Both Copy calls have already read their arrays, so
                                            // releasing the arrays in the finally block does not
                                            // affect the queued tasks.
                                            return true;
                                        }
                                        finally {
                                            if(copySia != null)
                                                Marshal.ReleaseComObject(copySia);
                                            if(nocopySia != null)
                                                Marshal.ReleaseComObject(nocopySia);
                                        }
                                    }
                                }
                                finally {
                                    // Freed only after both Copy calls have returned, because the
                                    // fragment lists hold these same PIDL pointers.
                                    pidlFromIDataObj.FreePidls();
                                }
                            }
                            // 上記まで引っかからないか、厨クラスならここに来る
                            siaFromIDataObj = idoData.ToShellItemArray();
                            if(siaFromIDataObj != null) {
                                Copy(siaFromIDataObj, siTarget, new ShellFileOperationArgs(fCopy, postOperation, null, site, FileOperationCollision.Default));
                                return true;
                            }
                        }
                    }
                    finally {
                        // Both COM objects are released whether the paste was queued, skipped or
                        // threw.
                        if(siaFromIDataObj != null)
                            QMarshal.ReleaseComObject(siaFromIDataObj);
                        if(idoData != null)
                            QMarshal.ReleaseComObject(idoData);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates one shortcut in siTarget for each clipboard item. Returns true when the
        /// clipboard gave at least one PIDL, without checking each CreateShortcut result. Returns
        /// false when the target is null, unavailable or read-only.
        /// </summary>
        public static Boolean PasteShortcutsTo(ShellItem siTarget) {
            if(ShellMethods.ClipboardContainsFileDropList(true, true)) {
                if(siTarget != null && siTarget.Available && !siTarget.IsReadOnly) {
                    System.Runtime.InteropServices.ComTypes.IDataObject iDataObject = null;
                    try {
                        if(PInvoke.OleGetClipboard(out iDataObject) == 0) {
                            List<IntPtr> pidl = iDataObject.ExtractToPidl();
                            // A null or empty list returns false once the data object has been
                            // released.
                            if(pidl != null && pidl.Count > 0) {
                                try {
                                    foreach(var p in pidl) {
                                        // Each PIDL is wrapped only for this one call; the whole
                                        // list is freed together in the finally block.
                                        using(var item = new ShellItem(p, false)) {
                                            ShellMethods.CreateShortcut(item, siTarget);
                                        }
                                    }
                                    return true;
                                }
                                finally {
                                    pidl.FreePidls();
                                }
                            }
                        }
                    }
                    finally {
                        if(iDataObject != null) {
                            QMarshal.ReleaseComObject(iDataObject);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Guards Delete against overlap: while it is true, a new Delete call returns false at
        /// once. volatile makes the latest value visible across threads.
        /// </summary>
        public static volatile Boolean NowDeleting;
        /// <summary>
        /// Deletes synchronously on the calling thread. Returns true only when DeleteItems and
        /// PerformOperations both return 0 and the shell reports no aborted operation, such as a
        /// user cancel; every other path returns false.
        /// </summary>
        public static Boolean Delete(IShellItemArray sia, IntPtr hwnd, FileOperationOptions opt, OperationLogger.LogSite site = OperationLogger.LogSite.Unknown) {
            if(!NowDeleting) {
                IFileOperation opi = null;
                NowDeleting = true;
                try {
                    if(sia != null) {
                        opi = ShellMethods.CreateFileOperation();
                        if(opi != null) {
                            using(FileOperationProgressSink opiSink = new FileOperationProgressSink(true)) {
                                opiSink.Site = site;
                                Int32 opiSinkCookie = 0;
                                opi.Advise(opiSink, out opiSinkCookie);
                                try {
                                    if(0 == opi.DeleteItems(sia)) {
                                        // Nuke replaces the flags with the nuke warning, plus
                                        // Silent when asked, and leaves out FOF_ALLOWUNDO; Silent
                                        // alone keeps FOF_ALLOWUNDO; with neither option the
                                        // object's own flags stay. Example: Nuke|Silent sets
                                        // FOF_WANTNUKEWARNING|FOF_SILENT.
                                        if(opt.HasFlag(FileOperationOptions.Nuke)) {
                                            opi.SetOperationFlags(NativeFileOperationFlags.FOF_WANTNUKEWARNING | (opt.HasFlag(FileOperationOptions.Silent) ? NativeFileOperationFlags.FOF_SILENT : 0));
                                        }
                                        else if(opt.HasFlag(FileOperationOptions.Silent)) {
                                            opi.SetOperationFlags(NativeFileOperationFlags.FOF_SILENT | NativeFileOperationFlags.FOF_ALLOWUNDO);
                                        }
                                        // Without an owner window, the shell's progress and
                                        // confirmation windows get no parent.
                                        if(hwnd != IntPtr.Zero) {
                                            opi.SetOwnerWindow(hwnd);
                                        }
                                        if(0 == opi.PerformOperations()) {
                                            // An abort after PerformOperations succeeds still
                                            // makes the method return false.
                                            opi.GetAnyOperationsAborted(out Boolean fAnyOperationsAborted);
                                            return !fAnyOperationsAborted;
                                        }
                                    }
                                }
                                finally {
                                    opi.Unadvise(opiSinkCookie);
                                }
                            }
                        }
                    }
                }
                finally {
                    if(opi != null) {
                        Marshal.ReleaseComObject(opi);
                    }
                    // Cleared in finally, so a delete that fails or throws does not leave later
                    // deletes blocked.
                    NowDeleting = false;
                }
            }
            return false;
        }

        /// <summary>
        /// Lets the user pick items in an open dialog, then copies, moves or links them into
        /// siTarget. Nothing happens unless siTarget is writable, on the file system, and has a
        /// path.
        /// </summary>
        public static void CopyFrom(ShellItem siTarget, IntPtr hwnd, FileOperationVerb verb, ShellItem shellItemInitial = null, String[] strRes = null) {
            if(!siTarget.IsReadOnly && siTarget.IsFileSystem && siTarget.HasPath) {
                using(FileOpenDialogEx ofd = new FileOpenDialogEx(true)) {
                    if(shellItemInitial != null) {
                        ofd.SetFolder(shellItemInitial);
                    }
                    // A supplied strRes needs at least seven entries: 0 to 2 are title prefixes
                    // for Copy, Move and Link, and 4 to 6 are format strings given the destination
                    // name. Titles are built outside the try below, so a shorter array throws to
                    // the caller.
                    if(strRes == null || strRes.Length == 0) {
                        strRes = StringResources.Dialogs.CopyMove;
                    }
                    String strDestName = siTarget.DisplayName;
                    switch(verb) {
                        case FileOperationVerb.Copy: {
                            // Example: for Move the title is strRes[1] followed by strRes[5]
                            // formatted with the destination's display name. A verb with no case
                            // here leaves the title unset.
                            ofd.Title = strRes[0] + String.Format(strRes[4], strDestName);
                            break;
                        }
                        case FileOperationVerb.Move: {
                            ofd.Title = strRes[1] + String.Format(strRes[5], strDestName);
                            break;
                        }
                        case FileOperationVerb.Link: {
                            ofd.Title = strRes[2] + String.Format(strRes[6], strDestName);
                            break;
                        }
                    }
                    try {
                        // The dialog is modal to hwnd and only OK continues; any exception from
                        // the dialog or the operation is discarded by the catch below.
                        if(ofd.ShowDialog(hwnd) == DialogResult.OK) {
                            var psiaResult = ofd.ShellItemArray;
                            if(psiaResult != null) {
                                try {
                                    // Link works on a data object rather than an item array; its
                                    // return value is ignored here.
                                    if(verb == FileOperationVerb.Link) {
                                        var dataObject = psiaResult.ToDataObject();
                                        if(dataObject != null) {
                                            try {
                                                Link(dataObject, siTarget);
                                            }
                                            finally {
                                                if(dataObject != null)
                                                    Marshal.ReleaseComObject(dataObject);
                                            }
                                        }
                                    }
                                    else {
                                        // Any verb other than Copy and Link reaches this branch
                                        // and is performed as a move.
                                        Copy(psiaResult, siTarget, new ShellFileOperationArgs(verb == FileOperationVerb.Copy, DefaultPostOperationsCallback, null, OperationLogger.LogSite.Unknown));
                                    }
                                }
                                finally {
                                    // Released right after Copy returns, since Copy has already
                                    // taken its own PIDLs.
                                    Marshal.ReleaseComObject(psiaResult);
                                }
                            }
                        }
                    }
                    catch(Exception) {
                    }
                }
            }
        }

        /// <summary>
        /// Acts on the selection of the active shell view. Returns true once a copy or move is
        /// queued, or Link's result for links. Returns false when the target is unavailable or the
        /// view, folder view or selection cannot be obtained.
        /// </summary>
        public static Boolean CopySelection(IShellBrowser shellBrowser, ShellItem siTarget, FileOperationVerb verb) {
            if(siTarget != null && siTarget.Available) {
                IShellView shellView = null;
                try {
                    // A nonzero HRESULT means there is no active view, and the method falls
                    // through to return false.
                    if(shellBrowser.QueryActiveShellView(out shellView) == 0) {
                        IFolderView folderView = shellView as IFolderView;
                        if(folderView != null) {
                            if(verb == FileOperationVerb.Link) {
                                // For Link, the selection is requested as an IDataObject, because
                                // Link takes a data object.
                                if(folderView.Items(SVGIO.SELECTION, COMGUIDS.IID_IDataObject, out Object data) == 0) {
                                    var dataObject = data as System.Runtime.InteropServices.ComTypes.IDataObject;
                                    if(dataObject != null) {
                                        try {
                                            return Link(dataObject, siTarget);
                                        }
                                        finally {
                                            Marshal.ReleaseComObject(dataObject);
                                        }
                                    }
                                }
                            }
                            else if(folderView.Items(SVGIO.SELECTION, COMGUIDS.IID_IShellItemArray, out Object data) == 0) {
                                // For copy and move, the selection is requested as an
                                // IShellItemArray and passed to Copy.
                                var contentsSia = data as IShellItemArray;
                                if(contentsSia != null) {
                                    try {
                                        Copy(contentsSia, siTarget, new ShellFileOperationArgs(verb == FileOperationVerb.Copy, DefaultPostOperationsCallback, null, OperationLogger.LogSite.Unknown));
                                        return true;
                                    }
                                    finally {
                                        Marshal.ReleaseComObject(contentsSia);
                                    }
                                }
                            }
                        }
                    }
                }
                finally {
                    if(shellView != null)
                        Marshal.ReleaseComObject(shellView);
                }
            }
            return false;
        }

        #region Post Operation Callbacks

        /// <summary>
        /// Each read builds a new combined delegate and rereads the configuration. Delegate
        /// combination ignores null operands, so the result is copyCreationTimeCallback when the
        /// setting is on and null when it is off.
        /// </summary>
        public static FileOperationEventHandler DefaultPostOperationsCallback {
            get { return CopyCreationTimeCallback + CheckHashOnPostOperationCallback; }
        }

        /// <summary>
        /// Creation Time preservation call-back
        /// </summary>
        public static FileOperationEventHandler CopyCreationTimeCallback {
            // Null when the CopyCreationTime setting is off, so adding it to a handler chain
            // changes nothing.
            get { return Config.Bool(Scts.CopyCreationTime) ? copyCreationTimeCallback : (FileOperationEventHandler)null; }
        }

        /// <summary>
        /// Creation Time preservation call-back (Guaranteed supplied)
        /// </summary>
        public static FileOperationEventHandler ExplicitCopyCreationTimeCallback {
            // Ignores the CopyCreationTime setting.
            get { return copyCreationTimeCallback; }
        }

        /// <summary>
        /// Creation Time preservation main call-back
        /// </summary>
        private static void copyCreationTimeCallback(FileOperationVerb verb, Int32 flag, Int32 hresult, Boolean fFirst, IShellItem psiOld, IShellItem psiNew, Object operationData) {
            // Process only move operations, move operations are just always NEW operations
            try {
                // The source must still exist at its old path for its creation time to be read;
                // when it does not, the handler does nothing.
                if(verb == FileOperationVerb.Move) {
                    using(ShellItem siSource = new ShellItem(psiOld, false)) {
                        // Both File.Exists and Directory.Exists are tried because the moved item
                        // may be a file or a folder.
                        if(siSource.IsFileSystem && siSource.HasPath && (IO.File.Exists(siSource.Path) || IO.Directory.Exists(siSource.Path))) {
                            // Read after the move succeeds, so this runs only while the old path
                            // still exists.
                            DateTime sourceCreationTime = IO.File.GetCreationTime(siSource.Path);
                            using(ShellItem siTarget = new ShellItem(psiNew, false)) {
                                if(siTarget.IsFileSystem && siTarget.HasPath) {
                                    // Files and folders use different setters:
                                    // File.SetCreationTime for files and Directory.SetCreationTime
                                    // for folders.
                                    if(siTarget.IsFileSystemFile) {
                                        IO.FileInfo ioInfo = new IO.FileInfo(siTarget.Path);
                                        // File.SetCreationTime opens the file for writing, which a
                                        // read-only file refuses, so the attribute is cleared
                                        // first and put back afterwards.
                                        Boolean originalReadOnly = ioInfo.IsReadOnly;
                                        // If target has readonly property the below open call will close, sure we'll lose that information?
                                        if(originalReadOnly) {
                                            ioInfo.IsReadOnly = false;
                                        }
                                        IO.File.SetCreationTime(siTarget.Path, sourceCreationTime);
                                        if(originalReadOnly) {
                                            ioInfo.IsReadOnly = originalReadOnly;
                                        }
                                    }
                                    else {
                                        IO.Directory.SetCreationTime(siTarget.Path, sourceCreationTime);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex) {
                // Any failure is logged and swallowed, so the exception does not reach the sink
                // that called this handler.
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
        }

        /// <summary>
        /// Pre-move hash checking post call-back
        /// </summary>
        public static FileOperationEventHandler CheckHashOnPreMoveCallback {
            // Yields null, so the default PreOperation in ShellFileOperationArgs attaches nothing.
            get { return null; }
        }

        /// <summary>
        /// Pre-move hash checking post call-back (Guaranteed supplied)
        /// </summary>
        public static FileOperationEventHandler ExplicitCheckHashOnPreMoveCallback {
            get { return null; }
        }

        /// <summary>
        /// Operation finish hash checking post call-back
        /// </summary>
        public static FileOperationEventHandler CheckHashOnPostOperationCallback {
            // Yields null, which leaves DefaultPostOperationsCallback with only the creation-time
            // handler.
            get { return null; }
        }

        /// <summary>
        /// Operation finish hash checking post call-back (Guaranteed supplied)
        /// </summary>
        public static FileOperationEventHandler ExplicitCheckHashOnPostOperationCallback {
            get { return null; }
        }

        /// <summary>
        /// Pre-move hash checking call-back
        /// </summary>
        private static void verifyPreMoveCallback(FileOperationVerb verb, Int32 flags, Int32 hresult, Boolean fFirst, IShellItem psiFrom, IShellItem psiTo, Object operationData) {
            // Only moves are hashed beforehand, because once a move finishes the source is no
            // longer at its old path.
            if(verb != FileOperationVerb.Move) {
                return;
            }
            // Without an OperationHashBag in the operation data there is nowhere to record hashes,
            // so the handler does nothing.
            OperationHashBag bag = operationData as OperationHashBag;
            if(bag != null) {
                using(ShellItem siSource = new ShellItem(psiFrom, false)) {
                    if(siSource.HasPath) {
                        // If we haven't seen that particular path before generate a new hash for it
                        if(!bag.Paths.Exists((pah) => String.Equals(pah.OldPath, siSource.Path, StringComparison.OrdinalIgnoreCase))) {
                            if(siSource.IsFileSystemFile) {
                                // A file gives one record. A folder is hashed recursively and
                                // gives one record per returned tuple, with Item1 as the path and
                                // Item2 as the hash.
                                String sourceHash = QHash.GetForPathAndReportSync(siSource.Path, PathString.GetFileName(siSource.Path), StringResources.Dialogs.FileHashComputer[(Int32)FileHashCalculatingDialog.StringType.INFO_FILE_SOURCE], 0, 52428800);
                                bag.Paths.Add(new OperationHashBag.PathAndHash { OldPath = siSource.Path, OldHash = sourceHash });
                            }
                            else if(siSource.IsFileSystemDirectory) {
                                var sourceHashes = QHash.GetForPathAndReportSyncRecursive(siSource.Path, PathString.GetFileName(siSource.Path), StringResources.Dialogs.FileHashComputer[(Int32)FileHashCalculatingDialog.StringType.INFO_FILE_SOURCE], 0, 52428800);
                                bag.Paths.AddRange(sourceHashes.Select((ph) => new OperationHashBag.PathAndHash { OldPath = ph.Item1, OldHash = ph.Item2 }));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Operation finish hash checking call-back
        /// </summary>
        private static void verifyPostOperationCallback(FileOperationVerb verb, Int32 flags, Int32 hresult, Boolean fFirst, IShellItem psiFrom, IShellItem psiTo, Object operationData) {
            // Failed items, and items the copy engine reports as S_USER_IGNORED or S_PENDING, are
            // not verified.
            if(MCR.FAILED(hresult))
                return;
            if(!copyEngineSuccess(hresult))
                return;
            OperationHashBag bag = operationData as OperationHashBag;
            if(bag != null) {
                using(ShellItem siSource = new ShellItem(psiFrom, false)) {
                    // If we haven't seen that particular path before generate a new hash for it (note that this may be the case where we're doing both
                    // a verifyPreMoveCallback as well a verifyPostOperationCallback, In that case there's no need to duplicate the hashing, 
                    // we've probably scant seconds after the move anyway so the source hash *should* match
                    if(verb == FileOperationVerb.Move) {
                        if(siSource.HasPath) {
                            if(siSource.IsFileSystemFile) {
                                String sourceHash = QHash.GetForPathAndReportSync(siSource.Path, PathString.GetFileName(siSource.Path), StringResources.Dialogs.FileHashComputer[(Int32)FileHashCalculatingDialog.StringType.INFO_FILE_SOURCE_VERIFY], 0, 52428800);
                                bag.Paths.Add(new OperationHashBag.PathAndHash { OldPath = siSource.Path, OldHash = sourceHash });
                            }
                            else if(siSource.IsFileSystemDirectory) {
                                var sourceHashes = QHash.GetForPathAndReportSyncRecursive(siSource.Path, PathString.GetFileName(siSource.Path), StringResources.Dialogs.FileHashComputer[(Int32)FileHashCalculatingDialog.StringType.INFO_FILE_SOURCE_VERIFY], 0, 52428800);
                                bag.Paths.AddRange(sourceHashes.Select((ph) => new OperationHashBag.PathAndHash { OldPath = ph.Item1, OldHash = ph.Item2 }));
                            }
                            else {
                                return;
                            }
                        }
                        else {
                            return;
                        }
                    }
                    // The target is hashed and compared with the recorded source hash. A match
                    // adds nothing; a mismatch goes to Errors for operationFinishCallback to
                    // report.
                    using(ShellItem siTarget = new ShellItem(psiTo, false)) {
                        if(siTarget.HasPath) {
                            if(siTarget.IsFileSystemFile) {
                                String targetHash = QHash.GetForPathAndReportSync(siTarget.Path, PathString.GetFileName(siTarget.Path), StringResources.Dialogs.FileHashComputer[(Int32)(verb == FileOperationVerb.Copy ? FileHashCalculatingDialog.StringType.INFO_FILE_COPIED : FileHashCalculatingDialog.StringType.INFO_FILE_MOVED)], 0, 52428800);
                                // The first record for the source path is used, matched
                                // case-insensitively. Example: source hash AB12 and target hash
                                // ab12 are equal under OrdinalIgnoreCase, so no error is added.
                                var sourceHashPah = bag.Paths.Find((pah) => string.Equals(pah.OldPath, siSource.Path, StringComparison.OrdinalIgnoreCase));
                                if(sourceHashPah != null) {
                                    if(!String.Equals(sourceHashPah.OldHash, targetHash, StringComparison.OrdinalIgnoreCase)) {
                                        bag.Errors.Add(new OperationHashBag.PathAndHash { OldPath = sourceHashPah.OldPath, OldHash = sourceHashPah.OldHash, NewPath = siTarget.Path, NewHash = targetHash });
                                    }
                                }
                                else {
                                    // With no recorded source hash, the pair is still reported,
                                    // with a text placeholder in place of the old hash.
                                    bag.Errors.Add(new OperationHashBag.PathAndHash { OldPath = siSource.Path, OldHash = "Source hash failure.", NewPath = siTarget.Path, NewHash = targetHash });
                                }
                            }
                            else if(siTarget.IsFileSystemDirectory) {
                                var targetHashes = QHash.GetForPathAndReportSyncRecursive(siTarget.Path, PathString.GetFileName(siTarget.Path), StringResources.Dialogs.FileHashComputer[(Int32)(verb == FileOperationVerb.Copy ? FileHashCalculatingDialog.StringType.INFO_FILE_COPIED : FileHashCalculatingDialog.StringType.INFO_FILE_MOVED)], 0, 52428800);
                                targetHashes.ForEach((pahT) => {
                                    var sourceHashPah = bag.Paths.Find((pahS) => string.Equals(pahS.OldPath, "xxxxxxxxxx", StringComparison.OrdinalIgnoreCase));
                                    if(sourceHashPah != null) {
                                        if(!String.Equals(sourceHashPah.OldHash, pahT.Item2, StringComparison.OrdinalIgnoreCase)) {
                                            bag.Errors.Add(new OperationHashBag.PathAndHash { OldPath = sourceHashPah.OldPath, OldHash = sourceHashPah.OldHash, NewPath = pahT.Item1, NewHash = pahT.Item2 });
                                        }
                                    }
                                    else {
                                        bag.Errors.Add(new OperationHashBag.PathAndHash { OldPath = "N/A", OldHash = "N/A", NewPath = pahT.Item1, NewHash = pahT.Item2 });
                                    }
                                });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called by the sink when the operation ends. The sound plays only if more than 6 seconds
        /// have passed since the args were created: after 10 seconds it plays, at exactly 6 it does
        /// not.
        /// </summary>
        private static void operationFinishCallback(long success, long skipped, long numberOfItems, DateTime startTime, Object operationData) {
            if((DateTime.Now - startTime).TotalSeconds > 6) {
                FileOperationSound.Play(OperationSound.OperationFinished);
            }
            var bag = operationData as OperationHashBag;
            // Errors fill only when hash-checking handlers have run; when the list is empty,
            // nothing is shown.
            if(bag != null && bag.Errors.Count > 0)
                OnHashError(bag.Errors);
        }

        /// <summary>
        /// Appends one block per entry (source path and hash, then destination path and hash, then
        /// a blank line) under the localized header and shows everything in one message box.
        /// </summary>
        private static void OnHashError(IList<OperationHashBag.PathAndHash> pah) {
            String msg = "";
            pah.ForEach((e) => { msg += "Source:\t" + e.OldPath + "\nHash:\t" + e.OldHash + "\nDestination:\t" + e.NewPath + "\nHash:\t" + e.NewHash + "\n\n"; });
            MessageBox.Show(StringResources.Dialogs.FileHashComputer[(Int32)FileHashCalculatingDialog.StringType.INFO_FILE_ERROR] + "\n\n" + msg, "EvbeTec");
            return;
        }

        private static Boolean copyEngineSuccess(Int32 hresult) {
            // Casts the HRESULT to CopyEngineResult; only S_USER_IGNORED and S_PENDING count as
            // not done, so callers test FAILED first, as verifyPostOperationCallback does.
            var res = (CopyEngineResult)hresult;
            // Various failure condition because a source or dest file could be locked ... i.e. by Windows!
            if(res == CopyEngineResult.S_USER_IGNORED || res == CopyEngineResult.S_PENDING) {
                return false;
            }
            // Any other value, including one outside the enum, counts as success.
            return true;
        }

        #endregion Post Operation Callbacks
    }
}
