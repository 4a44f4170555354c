/*
 * Receives the shell's per-item callbacks during a file operation, routing each Pre callback
 * through Pre and each Post callback through Post. Post sorts the result code into Skipped,
 * Success or Failure, logs the item's old and new paths, and for successful renames and new items
 * keeps the new item's ID list in pidl, freeing any earlier one. Handlers are told whether a call
 * is the first of its kind since construction or InitializeLog. FinishOperations plays an error
 * sound when needed and reports the totals through OperationsFinished; Dispose frees the kept ID
 * list.
 */
using System;
using System.Media;
using System.Runtime.InteropServices;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// Follows a shell file operation: counts the items done, skipped and failed, passes each
    /// item to the Pre/PostOperation handlers, logs it, and keeps the last new or renamed item.
    /// </summary>
    internal sealed class FileOperationProgressSink : IFileOperationProgressSink, IDisposable {
        private readonly bool suppressError;
        /// <summary>
        /// Passed to the handlers as the first-call flag, then cleared after the first Pre or Post;
        /// InitializeLog sets them again.
        /// </summary>
        private bool fFirstPre = true, fFirstPost = true;
        /// <summary>
        /// Owned by this sink: it is freed with CoTaskMemFree when replaced in SetPIDL or on
        /// Dispose.
        /// </summary>
        private IntPtr pidl;

        public FileOperationProgressSink(bool suppressError) {
            this.suppressError = suppressError;
            StartTime = DateTime.Now;
        }

        public event FileOperationEventHandler PreOperation;
        public event FileOperationEventHandler PostOperation;
        public event FileOperationFinishedEventHandler OperationsFinished;

        public OperationLogger.LogSite Site { get; set; }
        public DateTime StartTime { get; set; }
        public object Operationdata { get; set; }
        public long Success { get; private set; }
        public long Failure { get; private set; }
        public long Skipped { get; private set; }

        /// <summary>
        /// The ID list of the last item made or renamed, owned by this sink.
        /// </summary>
        public IntPtr PIDL => pidl;

        public void InitializeLog() {
            // Resets only the counters and first-call flags; StartTime and the kept ID list stay
            // as they are.
            Success = Failure = Skipped = 0;
            fFirstPre = fFirstPost = true;
        }

        public void IncrementFailure() {
            Failure++;
        }

        private int Pre(FileOperationVerb verb, int flags, IShellItem item) {
            try {
                // A handler's exception is swallowed so the shell still receives S_OK. The result
                // code is passed as 0 and there is no new item before the operation.
                PreOperation?.Invoke(verb, flags, 0, fFirstPre, item, null, Operationdata);
            }
            catch(Exception) {
            }
            fFirstPre = false;
            return HResult.Ok;
        }

        private int Post(FileOperationVerb verb, OperationLogger.LogOperation operation, int flags, IShellItem item, int hr, IShellItem itemNew) {
            // Checked before MCR.SUCCEEDED so that an ignored item or a folder whose children are
            // not processed is counted as skipped, not as a success.
            if(hr == unchecked((int)CopyEngineResult.S_USER_IGNORED) || hr == unchecked((int)CopyEngineResult.S_DONT_PROCESS_CHILDREN)) {
                Skipped++;
            }
            else if(MCR.SUCCEEDED(hr)) {
                Success++;
                if(itemNew != null && (operation == OperationLogger.LogOperation.Rename || operation == OperationLogger.LogOperation.NewItem)) {
                    // Only renames and new items keep the new item's ID list; SetPIDL frees the
                    // one kept before.
                    SetPIDL(itemNew.GetIDList());
                }
            }
            else {
                Failure++;
            }
            // Logged for every outcome, including failed and skipped items; a missing item is
            // logged as a null path.
            OperationLogger.Add(operation, Site, PathOf(item), PathOf(itemNew));
            try {
                PostOperation?.Invoke(verb, flags, hr, fFirstPost, item, itemNew, Operationdata);
            }
            catch(Exception) {
            }
            fFirstPost = false;
            return HResult.Ok;
        }

        private static string PathOf(IShellItem item) {
            if(item == null) {
                return null;
            }
            // The ID list from GetIDList is freed in the finally block even when GetPath throws.
            IntPtr p = item.GetIDList();
            try {
                return ShellMethods.GetPath(p);
            }
            finally {
                PInvoke.CoTaskMemFree(p);
            }
        }

        private void SetPIDL(IntPtr p) {
            if(pidl != IntPtr.Zero) {
                PInvoke.CoTaskMemFree(pidl);
            }
            pidl = p;
        }

        public int StartOperations() {
            StartTime = DateTime.Now;
            return HResult.Ok;
        }

        public int FinishOperations(int hrResult) {
            // The error sound plays when any item failed or the whole operation returned a failure
            // code, unless the sink was built with suppressError.
            if(!suppressError && (Failure > 0 || !MCR.SUCCEEDED(hrResult))) {
                SystemSounds.Hand.Play();
            }
            // The total is the sum of all three counters: 3 successes, 1 skipped and 1 failure
            // pass 3, 1 and 5.
            OperationsFinished?.Invoke(Success, Skipped, Success + Skipped + Failure, StartTime, Operationdata);
            return HResult.Ok;
        }

        public int PreRenameItem(int dwFlags, IShellItem psiItem, string pszNewName) => Pre(FileOperationVerb.Rename, dwFlags, psiItem);
        public int PostRenameItem(int dwFlags, IShellItem psiItem, string pszNewName, int hrRename, IShellItem psiNewlyCreated)
            => Post(FileOperationVerb.Rename, OperationLogger.LogOperation.Rename, dwFlags, psiItem, hrRename, psiNewlyCreated);
        public int PreMoveItem(int dwFlags, IShellItem psiItem, IShellItem psiDestinationFolder, string pszNewName) => Pre(FileOperationVerb.Move, dwFlags, psiItem);
        public int PostMoveItem(int dwFlags, IShellItem psiItem, IShellItem psiDestinationFolder, string pszNewName, int hrMove, IShellItem psiNewlyCreated)
            => Post(FileOperationVerb.Move, OperationLogger.LogOperation.Move, dwFlags, psiItem, hrMove, psiNewlyCreated);
        public int PreCopyItem(int dwFlags, IShellItem psiItem, IShellItem psiDestinationFolder, string pszNewName) => Pre(FileOperationVerb.Copy, dwFlags, psiItem);
        public int PostCopyItem(int dwFlags, IShellItem psiItem, IShellItem psiDestinationFolder, string pszNewName, int hrCopy, IShellItem psiNewlyCreated)
            => Post(FileOperationVerb.Copy, OperationLogger.LogOperation.Copy, dwFlags, psiItem, hrCopy, psiNewlyCreated);
        public int PreDeleteItem(int dwFlags, IShellItem psiItem) => Pre(FileOperationVerb.Delete, dwFlags, psiItem);
        /// <summary>
        /// Delete ignores psiNewlyCreated and passes null, so a delete never replaces the kept ID
        /// list.
        /// </summary>
        public int PostDeleteItem(int dwFlags, IShellItem psiItem, int hrDelete, IShellItem psiNewlyCreated)
            => Post(FileOperationVerb.Delete, OperationLogger.LogOperation.Delete, dwFlags, psiItem, hrDelete, null);
        /// <summary>
        /// Nothing is raised before a new item is made, so PreOperation never sees one and
        /// fFirstPre stays as it is.
        /// </summary>
        public int PreNewItem(int dwFlags, IShellItem psiDestinationFolder, string pszNewName) => HResult.Ok;
        /// <summary>
        /// The new item is passed both as the item and as the new item, with the Copy verb, so a
        /// successful creation is logged as NewItem and its ID list kept.
        /// </summary>
        public int PostNewItem(int dwFlags, IShellItem psiDestinationFolder, string pszNewName, string pszTemplateName, int dwFileAttributes, int hrNew, IShellItem psiNewItem)
            => Post(FileOperationVerb.Copy, OperationLogger.LogOperation.NewItem, dwFlags, psiNewItem, hrNew, psiNewItem);
        /// <summary>
        /// Progress and timer callbacks are accepted with S_OK and do nothing.
        /// </summary>
        public int UpdateProgress(int iWorkTotal, int iWorkSoFar) => HResult.Ok;
        public int ResetTimer() => HResult.Ok;
        public int PauseTimer() => HResult.Ok;
        public int ResumeTimer() => HResult.Ok;

        public void Dispose() {
            // Frees the kept ID list and leaves PIDL as IntPtr.Zero.
            SetPIDL(IntPtr.Zero);
        }
    }
}
