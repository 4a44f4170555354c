/*
 * Renames files and folders through the Windows Shell IFileOperation interface and builds previews
 * of those renames. Sources come from CreateCurrentSources: either the selection supplied by the
 * FileOperationProxy or the direct entries of Path, with subfolders walked recursively when the
 * command asks for it. FetchTargets computes previews on a separate task and reports through the
 * command's FetchCallback. Rename, RenameSequential, RenameByList and RenameItem apply names and
 * report outcomes into one shared progress sink, whose counters Success, Failure and Skipped
 * expose. FindID is a generation number shared by fetch tasks and Cancel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix
{
    internal sealed class FileRenamer
    {
        /// <summary>
        /// Shell operation flag bits; MakeOperationFlags combines them into the value passed to
        /// IFileOperation.SetOperationFlags.
        /// </summary>
        private const int FOF_RENAMEONCOLLISION = 0x0008;
        private const int FOF_ALLOWUNDO = 0x0040;
        private const int FOF_NOCONFIRMMKDIR = 0x0200;
        private const int FOF_NOERRORUI = 0x0400;
        private const int FOFX_KEEPNEWERFILE = 0x00400000;

        FileOperationProxy fileOperationProxy;
        /// <summary>
        /// One sink is advised on every IFileOperation this instance creates, including the nested
        /// per-folder ones, so its counts cover the whole request. The public rename methods call
        /// InitializeLog on it before starting.
        /// </summary>
        FileOperationProgressSink progressSink;
        IWin32Window ownerWindow;

        /// <summary>
        /// Fetch generation counter. Each fetch task keeps the value it incremented to and stops
        /// once FindID no longer equals it, which a newer fetch or Cancel brings about. It is
        /// volatile because the task reads it while other threads write it.
        /// </summary>
        volatile Int32 FindID;

        public FileRenamer(FileOperationProxy fileOperationProxy, IWin32Window parentWindow)
        {
            this.fileOperationProxy = fileOperationProxy;
            this.ownerWindow = parentWindow;
            this.progressSink = new FileOperationProgressSink(false);
            this.progressSink.Site = OperationLogger.LogSite.Renamer;
        }

        #region Search



        /// <summary>
        /// Builds the preview for Replace or List mode and hands it to command.FetchCallback. In
        /// those two modes the callback runs once per call: inside the task after success, failure
        /// or cancellation, or directly here when the pattern did not compile. The disk is only
        /// read; any proposed names are stored in FileRenameTargetInfo objects.
        /// </summary>
        public void FetchTargets(FileRenameCommand command)
        {
            command.CreateRegex();
            // FetchedItems stays null unless the task reaches its end. A null value tells the
            // callback that the pattern failed, an error occurred or the fetch was canceled.
            command.FetchedItems = null;
            command.UnfetchedItems = new List<FileRenameTargetInfo>();

            switch (command.Mode)
            {
                case FileRenameMode.Replace:
                    if (command.Regex != null)
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                // The captured id ties this task to one generation. When a later
                                // fetch or Cancel changes FindID, the next check marks the command
                                // Canceled and throws, and the catch below leaves FetchedItems
                                // null.
                                int id = ++this.FindID;
                                var lstTargets = new List<FileRenameTargetInfo>();
                                var lstCurrentTargets = new List<FileRenameTargetInfo>();
                                // Outside selection scope this enumeration is lazy, so an IO error
                                // while iterating lands in the catch below and fails the whole
                                // fetch.
                                foreach (var fsi in CreateCurrentSources(command.SelectionScope))
                                {
                                    if (id != this.FindID)
                                    {
                                        command.Canceled = true;
                                        throw new OperationCanceledException();
                                    }

                                    // Subfolder contents are collected before the folder itself is
                                    // classified. FetchTargetsSubDirectory appends each folder's
                                    // matches after its deeper ones, so lstTargets ends up
                                    // deepest-first, with the top-level matches added last.
                                    if (command.Subfolder)
                                    {
                                        DirectoryInfo di = fsi as DirectoryInfo;
                                        if (di != null)
                                        {
                                            FetchTargetsSubDirectory(di, 0, command, id, lstTargets);
                                        }
                                    }

                                    // Top-level entries that fail the type filter or the pattern
                                    // are kept in UnfetchedItems, marked Excluded but never
                                    // Filtered in this mode. Subfolder entries that fail are
                                    // dropped instead.
                                    if (IsTarget(fsi, command) && command.Regex.IsMatch(fsi.Name))
                                        lstCurrentTargets.Add(new FileRenameTargetInfo(fsi));
                                    else
                                        command.UnfetchedItems.Add(new FileRenameTargetInfo(fsi) { Excluded = true });
                                }
                                // Only per-folder consecutive numbering gets preview names here.
                                // The top level counts as one more folder whose counter restarts
                                // at Start; in every other Replace case NewName stays empty.
                                if (command.Subfolder && command.Consecutive && command.ConsecutivePerFolder)
                                {
                                    // Sorting first makes the numbers follow list order; for
                                    // example, Start 1 and Increment 1 give three sorted items the
                                    // numbers 1, 2 and 3.
                                    lstCurrentTargets.StableSort();
                                    command.UnfetchedItems.StableSort();
                                    Int32 unsubstitutedNoCounter = command.Start;
                                    foreach (var item in lstCurrentTargets)
                                    {
                                        item.NewName = CreateSubstitutedName(item.Name, command, ref unsubstitutedNoCounter);
                                        item.Invalid = !PathString.IsValidFileName(item.NewName);
                                    }
                                }
                                lstTargets.AddRange(lstCurrentTargets);
                                command.FetchedItems = lstTargets;
                            }
                            catch (Exception)
                            {
                                /* command.FetchedItems is null */
                            }

                            // Runs on the task rather than on the caller's thread, whatever the
                            // outcome.
                            command.FetchCallback(command);
                        });
                    else
                        command.FetchCallback(command);
                    break;

                // List mode pairs sources with command.Names by position: matching items in sorted
                // order take Names[0], Names[1] and so on. Matches beyond the list are excluded,
                // and non-matching items are both filtered and excluded.
                case FileRenameMode.List:
                    if (command.Regex != null)
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                int id = ++this.FindID;

                                var lstTargets = new List<FileRenameTargetInfo>();
                                int iTarget = 0;
                                bool fExtExists = FileRenamerHelper.NamesContainExtension(command.Names);

                                var lstSource = CreateCurrentSources(command.SelectionScope).Select(fsi => new FileRenameTargetInfo(fsi))
                                    .ToList();

                                // Sorting happens before pairing, so names follow the sorted
                                // order. For example, sorted items a, b, c with Names ['x', '',
                                // 'y'] give a to x, b skipped and c to y.
                                lstSource.StableSort();
                                foreach (FileRenameTargetInfo fri in lstSource)
                                {
                                    if (id != this.FindID)
                                    {
                                        command.Canceled = true;
                                        throw new OperationCanceledException();
                                    }

                                    if (command.Regex.IsMatch(fri.Name))
                                    {
                                        if (command.Names.Count > iTarget)
                                        {
                                            lstTargets.Add(fri);
                                            // An empty entry marks the item Skipped but still uses
                                            // up its slot, keeping later names aligned with later
                                            // items.
                                            if (string.IsNullOrEmpty(command.Names[iTarget]))
                                            {
                                                fri.Skipped = true;
                                            }
                                            else
                                            {
                                                // With UseRegex the entry is a template expanded
                                                // from the old name. With PreserveExt, BuildName
                                                // combines it with the original extension, which
                                                // receives the flag computed once from the whole
                                                // list. Otherwise it is taken verbatim.
                                                if (command.UseRegex)
                                                    fri.NewName = CreateSubstitutedNameForList(fri.Name, command.Names[iTarget],
                                                        PathString.GetExtension(fri.Path), command);
                                                else if (command.PreserveExt)
                                                    fri.NewName = FileOperationHelper.BuildName(command.Names[iTarget], PathString.GetExtension(fri.Path), fExtExists);
                                                else
                                                    fri.NewName = command.Names[iTarget];

                                                // Invalid names stay in FetchedItems, flagged
                                                // Invalid rather than removed.
                                                fri.Invalid = !PathString.IsValidFileName(fri.NewName);
                                            }
                                            // The index advances only on a pattern match, so
                                            // filtered items never consume a name.
                                            ++iTarget;
                                        }
                                        else
                                        {
                                            // When there are more matches than names, the extra
                                            // ones are excluded but not filtered, so CompareCore
                                            // sorts them ahead of the filtered ones.
                                            fri.Excluded = true;
                                            command.UnfetchedItems.Add(fri);
                                        }
                                    }
                                    else
                                    {
                                        fri.Filtered = true;
                                        fri.Excluded = true;
                                        command.UnfetchedItems.Add(fri);
                                    }
                                }
                                command.FetchedItems = lstTargets;
                                command.UnfetchedItems.StableSort();
                            }
                            catch (Exception)
                            {
                                /* command.FetchedItems is null */
                            }
                            command.FetchCallback(command);
                        });
                    else
                        command.FetchCallback(command);
                    break;
            }
        }


        /// <summary>
        /// Collects matching entries below di into lstTargets, recursing into each subfolder before
        /// taking the folder's own entries. depth counts levels below the top-level item and is
        /// checked only when command.Depth is nonzero, 0 meaning no limit. With Depth 1, the
        /// top-level folder's contents are taken (depth becomes 1) and its subfolders return at
        /// once (depth 2).
        /// </summary>
        private void FetchTargetsSubDirectory(DirectoryInfo di, Int32 depth, FileRenameCommand command, Int32 id, List<FileRenameTargetInfo> lstTargets)
        {
            if (command.Depth != 0)
            {
                depth += 1;
                if (depth > command.Depth)
                    return;
            }
            try
            {
                // A reparse point is resolved through the shell first, and the folder is skipped
                // when the shell reports its target unavailable.
                if ((di.Attributes & FileAttributes.ReparsePoint) != 0)
                {
                    using (var shl = new ShellItem(new ReparsePoint(di.FullName).TargetPath, IntPtr.Zero, ResolveOption.Silent, 200))
                        if (!shl.Available)
                            return;
                }
                var lstCurrentTargets = new List<FileRenameTargetInfo>();
                // Without the File flag only subfolders are enumerated; with it both kinds come
                // back. Subfolders are recursed into in either case.
                IEnumerable<FileSystemInfo> fsiL = command.Targets.HasFlag(FileRenameTargets.File)
                    ? di.EnumerateFileSystemInfos()
                    : di.EnumerateDirectories();
                foreach (var fsi in fsiL)
                {
                    // Canceled is not set here, and the catch-all below absorbs this exception, so
                    // only this branch stops. The top-level loop notices the changed id at its
                    // next item.
                    if (id != this.FindID)
                        throw new OperationCanceledException();
                    var diSub = fsi as DirectoryInfo;
                    if (diSub != null)
                    {
                        FetchTargetsSubDirectory(diSub, depth, command, id, lstTargets);
                    }
                    // Entries that do not qualify are dropped here rather than added to
                    // UnfetchedItems.
                    if (IsTarget(fsi, command))
                    {
                        if (command.Regex.IsMatch(fsi.Name))
                            lstCurrentTargets.Add(new FileRenameTargetInfo(fsi));
                    }
                }
                // Each folder's counter starts again at Start, so numbering is per folder.
                if (command.Subfolder && command.Consecutive && command.ConsecutivePerFolder)
                {
                    lstCurrentTargets.StableSort();
                    Int32 unsubstitutedNoCounter = command.Start;
                    foreach (var item in lstCurrentTargets)
                    {
                        item.NewName = CreateSubstitutedName(item.Name, command, ref unsubstitutedNoCounter);
                        item.Invalid = !PathString.IsValidFileName(item.NewName);
                    }
                }
                // Reached only when enumeration finished. An earlier exception discards this
                // folder's own matches, while those already appended by deeper calls stay.
                lstTargets.AddRange(lstCurrentTargets);
            }
            catch (DirectoryNotFoundException)
            { }
            catch (IOException)
            { }
            catch
            { }
        }
        #endregion




        #region Rename

        /// <summary>
        /// Replace-mode rename, computed afresh from the disk. Subfolder contents are renamed
        /// first, each folder through its own operation that runs at once inside
        /// RenameSubDirectory. The top-level renames are then queued and performed as one batch, so
        /// no queued path has been invalidated by an earlier rename. Returns false only for a
        /// pattern that does not compile; any other exception is swallowed and true is returned,
        /// leaving the outcome in the sink counters.
        /// </summary>
        public Boolean Rename(FileRenameCommand command)
        {
            IFileOperation ifo = null;
            var lstitems = new List<ShellItem>();
            Int32 cookie = 0;
            progressSink.InitializeLog();
            try
            {
                command.CreateRegex();
                if (command.Regex == null)
                    return false;
                ifo = ShellMethods.CreateFileOperation();
                ifo.SetOwnerWindow(ownerWindow.Handle);
                ifo.SetOperationFlags(MakeOperationFlags(command.Collision));
                // Advise links the sink to this operation. The cookie keeps the registration so
                // the finally block can Unadvise before the COM object is released.
                ifo.Advise(progressSink, out cookie);

                var lstTargets = new List<FileRenameTargetInfo>();
                foreach (var fsi in CreateCurrentSources(command.SelectionScope))
                {
                    if (command.Subfolder)
                    {
                        DirectoryInfo di = fsi as DirectoryInfo;
                        if (di != null)
                            RenameSubDirectory(di, 0, command);
                    }
                    if (IsTarget(fsi, command))
                    {
                        if (command.Regex.IsMatch(fsi.Name))
                            lstTargets.Add(new FileRenameTargetInfo(fsi));
                    }
                }

                // One counter runs across all top-level targets in sorted order. Subfolders
                // restart at Start inside RenameSubDirectory, whatever ConsecutivePerFolder says.
                Int32 iNoCounter = command.Start;
                Int32 successCount = 0;
                if (command.Consecutive)
                    lstTargets.StableSort();
                foreach (FileRenameTargetInfo fri in lstTargets)
                {
                    // The counter advances even for names later rejected or unchanged, so each
                    // number stays tied to its sort position. For example, with Start 1 and
                    // Increment 1, an invalid second item still leaves the third item numbered 3.
                    String nameSubstituded = CreateSubstitutedName(fri.Name, command, ref iNoCounter);
                    if (!PathString.IsValidFileName(nameSubstituded))
                    {
                        progressSink.IncrementFailure();
                        continue;
                    }
                    // Unchanged names are neither queued nor counted as failures.
                    if (fri.Name == nameSubstituded)
                        continue;

                    // The ShellItem is kept in lstitems until the finally block, so its COM object
                    // stays alive until PerformOperations has used it.
                    var msl = new ShellItem(fri.Path);
                    lstitems.Add(msl);
                    var isi = msl.ComObject;
                    if (isi == null || !MCR.SUCCEEDED(ifo.RenameItem(isi, nameSubstituded, null)))
                    {
                        progressSink.IncrementFailure();
                        continue;
                    }
                    ++successCount;
                }
                // RenameItem only queues work; PerformOperations carries it out, and runs only
                // when something was queued.
                if (successCount > 0)
                {
                    ifo.PerformOperations();
                    Boolean fAnyOperationsAborted;
                    ifo.GetAnyOperationsAborted(out fAnyOperationsAborted);
                }
            }
            catch (Exception)
            { }
            finally
            {
                // Cleanup runs on every path, including the early return for a bad pattern, where
                // ifo is still null and the item list is empty.
                if (ifo != null)
                {
                    ifo.Unadvise(cookie);
                    Marshal.ReleaseComObject(ifo);
                }
                foreach (var msl in lstitems)
                {
                    msl.Dispose();
                }
            }
            return true;
        }

        #region Rename Sub Directory

        /// <summary>
        /// Renames the matching entries of one folder through its own IFileOperation, after
        /// recursing into each subfolder, so renames run bottom-up. A folder's contents are
        /// finished before the folder itself is queued in its parent's operation. Depth handling
        /// matches FetchTargetsSubDirectory. Any exception silently ends work on this folder and
        /// leaves renames already performed deeper in place.
        /// </summary>
        private void RenameSubDirectory(DirectoryInfo di, int depth, FileRenameCommand command)
        {
            if (command.Depth != 0)
            {
                depth += 1;
                if (depth > command.Depth)
                    return;
            }
            IFileOperation ifo = null;
            var lstitems = new List<ShellItem>();
            Int32 cookie = 0;
            try
            {
                ifo = ShellMethods.CreateFileOperation();
                ifo.SetOwnerWindow(ownerWindow.Handle);
                ifo.SetOperationFlags(MakeOperationFlags(command.Collision));
                ifo.Advise(progressSink, out cookie);
                var lstTargets = new List<FileRenameTargetInfo>();
                IEnumerable<FileSystemInfo> fsiL = command.Targets.HasFlag(FileRenameTargets.File)
                    ? di.EnumerateFileSystemInfos()
                    : di.EnumerateDirectories();
                foreach (var fsi in fsiL)
                {
                    var diSub = fsi as DirectoryInfo;
                    if (diSub != null)
                    {
                        RenameSubDirectory(diSub, depth, command);
                    }
                    if (IsTarget(fsi, command))
                    {
                        if (command.Regex.IsMatch(fsi.Name))
                            lstTargets.Add(new FileRenameTargetInfo(fsi));
                    }
                }

                // The counter restarts at Start for every folder.
                Int32 iNoCounter = command.Start;
                Int32 successCount = 0;
                if (command.Consecutive)
                    lstTargets.StableSort();


                foreach (FileRenameTargetInfo fri in lstTargets)
                {
                    String nameSubstituded = CreateSubstitutedName(fri.Name, command, ref iNoCounter);
                    if (!PathString.IsValidFileName(nameSubstituded))
                    {
                        progressSink.IncrementFailure();
                        continue;
                    }
                    if (fri.Name == nameSubstituded)
                        continue;

                    var msl = new ShellItem(fri.Path);
                    lstitems.Add(msl);
                    var isi = msl.ComObject;
                    if (isi == null || !MCR.SUCCEEDED(ifo.RenameItem(isi, nameSubstituded, null)))
                    {
                        progressSink.IncrementFailure();
                        continue;
                    }
                    ++successCount;
                }
                if (successCount > 0)
                {
                    ifo.PerformOperations();
                    Boolean fAnyOperationsAborted;
                    ifo.GetAnyOperationsAborted(out fAnyOperationsAborted);
                }
            }
            catch (Exception)
            { }
            finally
            {
                if (ifo != null)
                {
                    ifo.Unadvise(cookie);
                    Marshal.ReleaseComObject(ifo);
                }
                foreach (var msl in lstitems)
                {
                    msl.Dispose();
                }
            }
        }



        #endregion

        /// <summary>
        /// Applies NewName values already stored in dicTarget, keyed by full path, instead of
        /// recomputing them. Keys must match how FileRenameTargetInfo.Path was filled, since lookup
        /// uses FullName. Subfolders are handled bottom-up through RenameSubDirectorySequentially,
        /// and the top level is performed as one batch. The return value follows Rename.
        /// </summary>
        public Boolean RenameSequential(Dictionary<String, FileRenameTargetInfo> dicTarget,FileRenameCommand command)
        {
            IFileOperation ifo = null;
            var lstitems = new List<ShellItem>();
            Int32 cookie = 0;
            progressSink.InitializeLog();
            try
            {
                command.CreateRegex();
                if (command.Regex == null)
                    return false;
                ifo = ShellMethods.CreateFileOperation();
                ifo.SetOwnerWindow(ownerWindow.Handle);
                ifo.SetOperationFlags(MakeOperationFlags(command.Collision));
                ifo.Advise(progressSink, out cookie);

                int successCount = 0;
                foreach (var fsi in CreateCurrentSources(command.SelectionScope))
                {
                    FileRenameTargetInfo fri;

                    if (command.Subfolder)
                    {
                        DirectoryInfo di = fsi as DirectoryInfo;
                        if (di != null)
                            RenameSubDirectorySequentially(di, command.Regex, 0, dicTarget, command);
                    }
                    // All three conditions must hold. Entries that are not keys in dicTarget are
                    // left untouched and are not counted as failures.
                    if (IsTarget(fsi, command) && command.Regex.IsMatch(fsi.Name)
                        && dicTarget.TryGetValue(fsi.FullName, out fri))
                    {
                        // An invalid stored name counts as one failure; a name equal to the
                        // current one is left alone without counting.
                        if (PathString.IsValidFileName(fri.NewName))
                        {
                            if (fsi.Name != fri.NewName)
                            {
                                var msl = new ShellItem(fri.Path);
                                lstitems.Add(msl);
                                var isi = msl.ComObject;
                                if (isi != null && MCR.SUCCEEDED(ifo.RenameItem(isi, fri.NewName, null)))
                                {
                                    ++successCount;
                                }
                                else
                                {
                                    progressSink.IncrementFailure();
                                }
                            }
                        }
                        else
                        {
                            progressSink.IncrementFailure();
                        }
                    }
                }
                if (successCount > 0)
                {
                    ifo.PerformOperations();
                    Boolean fAnyOperationsAborted;
                    ifo.GetAnyOperationsAborted(out fAnyOperationsAborted);
                }
            }
            catch (Exception)
            { }
            finally
            {
                if (ifo != null)
                {
                    ifo.Unadvise(cookie);
                    Marshal.ReleaseComObject(ifo);
                }
                foreach (var msl in lstitems)
                {
                    msl.Dispose();
                }
            }
            return true;
        }

        #region Rename Sub Directory Sequentially

        /// <summary>
        /// Per-folder counterpart of RenameSequential. It walks folders exactly like
        /// RenameSubDirectory but takes names from dicTarget; re is the already compiled command
        /// pattern passed down.
        /// </summary>
        private void RenameSubDirectorySequentially(DirectoryInfo di, Regex re, Int32 depth, Dictionary<String, FileRenameTargetInfo> dicTarget, FileRenameCommand options)
        {
            if (options.Depth != 0)
            {
                depth += 1;
                if (depth > options.Depth)
                    return;
            }
            IFileOperation ifo = null;
            var lstitems = new List<ShellItem>();
            Int32 cookie = 0;
            try
            {
                ifo = ShellMethods.CreateFileOperation();
                ifo.SetOwnerWindow(ownerWindow.Handle);
                ifo.SetOperationFlags(MakeOperationFlags(options.Collision));
                ifo.Advise(progressSink, out cookie);
                int successCount = 0;
                IEnumerable<FileSystemInfo> fsiL = options.Targets.HasFlag(FileRenameTargets.File)
                    ? di.EnumerateFileSystemInfos()
                    : di.EnumerateDirectories();
                foreach (var fsi in fsiL)
                {
                    FileRenameTargetInfo fri;

                    var diSub = fsi as DirectoryInfo;
                    if (diSub != null)
                    {
                        RenameSubDirectorySequentially(diSub, re, depth, dicTarget, options);
                    }
                    if (IsTarget(fsi, options) && re.IsMatch(fsi.Name)
                        && dicTarget.TryGetValue(fsi.FullName, out fri))
                    {
                        if (PathString.IsValidFileName(fri.NewName))
                        {
                            if (fsi.Name != fri.NewName)
                            {
                                var msl = new ShellItem(fri.Path);
                                lstitems.Add(msl);
                                var isi = msl.ComObject;
                                if (isi != null && MCR.SUCCEEDED(ifo.RenameItem(isi, fri.NewName, null)))
                                {
                                    ++successCount;
                                }
                                else
                                {
                                    progressSink.IncrementFailure();
                                }
                            }
                        }
                        else
                        {
                            progressSink.IncrementFailure();
                        }
                    }
                }

                if (successCount > 0)
                {
                    ifo.PerformOperations();
                    Boolean fAnyOperationsAborted;
                    ifo.GetAnyOperationsAborted(out fAnyOperationsAborted);
                }
            }
            catch (Exception)
            { }
            finally
            {
                if (ifo != null)
                {
                    ifo.Unadvise(cookie);
                    Marshal.ReleaseComObject(ifo);
                }
                foreach (var msl in lstitems)
                {
                    msl.Dispose();
                }
            }
        }


        #endregion

        /// <summary>
        /// Performs a List-mode rename by repeating the fetch's pairing: current sources are
        /// sorted, and the i-th item matching the pattern takes Names[i]. Empty entries use up a
        /// slot without a rename. Every non-empty entry goes through CreateSubstitutedNameForList
        /// whatever UseRegex says. All renames go to RenameMultiple in one call with Confirm
        /// collision handling rather than command.Collision, and true is returned whenever the
        /// pattern compiled.
        /// </summary>
        public bool RenameByList(FileRenameCommand command)
        {
            progressSink.InitializeLog();
            command.CreateRegex();
            if (command.Regex == null)
                return false;
            var lstOrg = CreateCurrentSources(command.SelectionScope).Select(fsi => new FileRenameTargetInfo(fsi)).ToList();
            lstOrg.StableSort();
            int iTarget = 0;
            var lstPaths = new List<string>();
            var lstNames = new List<string>();
            foreach (FileRenameTargetInfo fri in lstOrg)
            {
                // Stops once every name is used, so later sources are not even tested.
                if (command.Names.Count <= iTarget) break;

                if (command.Regex.IsMatch(fri.Name))
                {
                    // NewName starts empty on these fresh items, so the name comparison passes for
                    // every item with a non-empty name; empty list entries are skipped.
                    if (fri.Name != fri.NewName && !string.IsNullOrEmpty(command.Names[iTarget]))
                    {
                        lstPaths.Add(fri.Path);
                        lstNames.Add(CreateSubstitutedNameForList(fri.Name, command.Names[iTarget],
                                PathString.GetExtension(fri.Path), command));
                    }
                    ++iTarget;
                }
            }
            // Nothing is called when no entry produced a rename.
            if(lstPaths.Count > 0)
                FileOperationHelper.RenameMultiple(lstPaths.ToArray(), lstNames.ToArray(), command.PreserveExt, FileOperationCollision.Confirm, ownerWindow.Handle, progressSink);
            return true;
        }

        /// <summary>
        /// Renames one item to its NewName with the command's collision setting and returns
        /// RenameMultiple's result.
        /// </summary>
        public bool RenameItem(FileRenameTargetInfo fti, FileRenameCommand command)
        {
            progressSink.InitializeLog();
            return FileOperationHelper.RenameMultiple(new string[] { fti.Path }, new string[] { fti.NewName }, command.PreserveExt,
                command.Collision, ownerWindow.Handle, progressSink);

        }
        #endregion


        #region helper

        /// <summary>
        /// HasFlag(Folder | File) is true only when both bits are set; otherwise the entry's kind
        /// must match the flag that is set. For example, Targets = Folder with a FileInfo gives
        /// false, while Folder | File accepts either kind.
        /// </summary>
        public static bool IsTarget(FileSystemInfo fsi, FileRenameCommand command)
        {
            if(command.Targets.HasFlag(FileRenameTargets.Folder | FileRenameTargets.File)
                || (command.Targets.HasFlag(FileRenameTargets.Folder) && fsi is DirectoryInfo)
                || (command.Targets.HasFlag(FileRenameTargets.File) && fsi is FileInfo ))
                return true;
            return false;
        }

        /// <summary>
        /// Same test as the overload above, applied to a bare flags value.
        /// </summary>
        public static bool IsTarget(FileSystemInfo fsi, FileRenameTargets targets)
        {
            if (targets.HasFlag(FileRenameTargets.Folder | FileRenameTargets.File)
                || (targets.HasFlag(FileRenameTargets.Folder) && fsi is DirectoryInfo)
                || (targets.HasFlag(FileRenameTargets.File) && fsi is FileInfo ))
                return true;
            return false;
        }

        /// <summary>
        /// Delegates to the Undo action that was supplied to the proxy.
        /// </summary>
        public void Undo()
        {
            fileOperationProxy.Undo();
        }

        /// <summary>
        /// Any change makes FindID differ from the id each running fetch captured, so each stops at
        /// its next check. The next fetch continues counting from the new value.
        /// </summary>
        public void Cancel()
        {
            this.FindID += 100;
        }

        /// <summary>
        /// Builds the Replace-mode name: each match of command.Regex in name is replaced with the
        /// prepared ReplaceString, then case markers are applied. num is the running counter; its
        /// current value is used and then advanced by Increment, so Start 1 and Increment 2 give 1,
        /// 3, 5.
        /// </summary>
        public static string CreateSubstitutedName(string name, FileRenameCommand command, ref int num)
        {
            // Escape "$" in the replace string when regular expressions are not used,
            // because "$" has a special meaning in .NET Regex substitutions.
            string strReplString = command.ReplaceString;
            if (!command.UseRegex)
            {
                strReplString = strReplString.Replace("$", "$$");
            }

            // handle consecutive numbering.
            if (command.Consecutive)
            {
                int num2 = num;
                num += command.Increment;
                // Each pass replaces only the first token found and searches again, so every token
                // gets the same number, zero-padded to its own length. With num2 = 7, a token of
                // length 3 becomes 007 and one of length 1 becomes 7; longer numbers are never
                // cut.
                for (Match match = RegexLib.ConsecutiveToken.Match(strReplString);
                    match.Success; match = RegexLib.ConsecutiveToken.Match(strReplString))
                {
                    strReplString = RegexLib.ConsecutiveToken.Replace(strReplString, num2.ToString("D" + match.Length), 1);
                }
            }
            else
            {
                // Without numbering, every '?' is removed from the template.
                strReplString = strReplString.Replace("?", string.Empty);
            }

            // apply case conversion
            return CaseCharacter(command.Regex.Replace(name, strReplString));
        }

        /// <summary>
        /// Expands the tokens of one list entry against the old name. In group 1, '_' gives the
        /// whole name, 'x' the extension with dots removed, 'w' the name without extension, and a
        /// number that group of the first match. Group 2 names a group of the first match. Groups 3
        /// and 4 give a 1-based match number and a group index. References that cannot be resolved
        /// become empty.
        /// </summary>
        public static string CreateSubstitutedNameForList(string name, string nameNew, string ext, FileRenameCommand command)
        {
            var mc = command.Regex.Matches(name);
            string str = RegexLib.ListRenameTokens.Replace(nameNew, (m) =>
            {
                string s = m.Groups[1].Value;
                switch (s)
                {
                    case "_":
                        return name;
                    case "x":
                        return PathString.GetExtension(name).Replace(".", string.Empty);
                    case "w":
                        return PathString.GetFileNameWithoutExtension(name);
                }
                Int32 iIndex;
                if (Int32.TryParse(s, out iIndex) && mc.Count > 0)
                    return mc[0].Groups[iIndex].Value;

                string sName = m.Groups[2].Value;
                if (!string.IsNullOrEmpty(sName))
                {
                    if (mc.Count > 0)
                        return mc[0].Groups[sName].Value;
                    else
                        return string.Empty;
                }
                string snum = m.Groups[3].Value;
                string sidx = m.Groups[4].Value;
                if (int.TryParse(snum, out iIndex) && int.TryParse(sidx, out int idx))
                {
                    // Example: match number 2 and group index 1 select mc[1].Groups[1]; a match
                    // number of 0 or above mc.Count gives empty text.
                    iIndex--;
                    if (0 <= iIndex && iIndex < mc.Count && 0 <= idx && idx < mc[iIndex].Groups.Count)
                        return mc[iIndex].Groups[idx].Value;
                    else
                        return string.Empty;
                }
                return string.Empty;
            });
            // Case markers are applied after token expansion, so they can wrap expanded text. The
            // extension is added after case conversion.
            str = CaseCharacter(str);
            if (command.PreserveExt)
                return FileOperationHelper.BuildName(str, ext, true);
            return str;
        }

        /// <summary>
        /// Rewrites the case markers that ListRenameTokens2Pass finds: group 2 text is lowercased,
        /// group 3 uppercased and group 4 capitalized word by word. A match with none of these
        /// groups is removed.
        /// </summary>
        private static string CaseCharacter(string str)
        {
            return RegexLib.ListRenameTokens2Pass.Replace(str, (m) =>
            {
                string lowercase = m.Groups[2].Value;
                if (!string.IsNullOrEmpty(lowercase))
                    return lowercase.ToLower();
                string uppercase = m.Groups[3].Value;
                if (!string.IsNullOrEmpty(uppercase))
                    return uppercase.ToUpper();
                string capitalize = m.Groups[4].Value;
                if (!string.IsNullOrEmpty(capitalize))
                {
                    // Words split on space, underscore or comma and are rejoined with spaces, so
                    // 'foo_bar,baz' becomes 'Foo Bar Baz'. Empty pieces keep their place, leaving
                    // doubled spaces.
                    string[] words = capitalize.Split(new char[] { ' ', '_', ',' });
                    for (int i = 0; i < words.Length; i++)
                    {
                        if (words[i].Length > 0)
                        {
                            words[i] = words[i][0].ToString().ToUpper()
                                       + words[i].Substring(1).ToLower();
                        }
                    }
                    return string.Join(" ", words);
                }
                return string.Empty;
            });
        }

        /// <summary>
        /// Always allows undo and skips the create-folder confirmation. Rename adds
        /// rename-on-collision (0x0040 | 0x0200 | 0x0008 = 0x0248), KeepNewer adds keep-newer plus
        /// no error UI (0x400640), and any other value gets only the base flags.
        /// </summary>
        public static Int32 MakeOperationFlags(FileOperationCollision collision)
        {
            int flags = FOF_ALLOWUNDO | FOF_NOCONFIRMMKDIR;
            switch (collision)
            {
                case FileOperationCollision.Rename:
                    return flags | FOF_RENAMEONCOLLISION;
                case FileOperationCollision.KeepNewer:
                    return flags | FOFX_KEEPNEWERFILE | FOF_NOERRORUI;
            }
            return flags;
        }
        #endregion

        #region props

        #region CurrentSource

        /// <summary>
        /// With fSelection, each selected path becomes a DirectoryInfo when a folder exists there
        /// and a FileInfo otherwise, even if nothing exists at that path; the list is built at
        /// once. Otherwise Path's direct entries are enumerated lazily, so errors during that
        /// enumeration reach the caller's loop rather than this try. A null or invalid Path, a
        /// missing folder or a failing selection delegate gives an empty sequence.
        /// </summary>
        public IEnumerable<FileSystemInfo> CreateCurrentSources(Boolean fSelection)
        {
            try
            {
                if (fSelection)
                {
                    var lstResult = new List<FileSystemInfo>();
                    foreach (string strPath in fileOperationProxy.GetSelection())
                    {
                        DirectoryInfo di = new DirectoryInfo(strPath);
                        if (di.Exists)
                            lstResult.Add(di);
                        else
                            lstResult.Add(new FileInfo(strPath));
                    }
                    return lstResult;
                }

                var diPath = new DirectoryInfo(this.Path);
                if (diPath.Exists)
                    return diPath.EnumerateFileSystemInfos();

            }
            catch { }
            return Enumerable.Empty<FileSystemInfo>();
        }

        /// <summary>
        /// Folder whose entries are the sources when the selection scope is off.
        /// </summary>
        public String Path { get; set; }

        #endregion

        #region TransferedCount

        /// <summary>
        /// Counts accumulated by the shared sink across the top-level and per-folder operations.
        /// </summary>
        public Int64 Success { get { return progressSink.Success; } }
        public Int64 Failure { get { return progressSink.Failure; } }
        public Int64 Skipped { get { return progressSink.Skipped; } }
        #endregion

        #region TargetView

        /// <summary>
        /// Forwards to the proxy, so setting it changes which view's selection CreateCurrentSources
        /// reads.
        /// </summary>
        public TargetView TargetView
        {
            get { return fileOperationProxy.TargetView; }
            set { fileOperationProxy.TargetView = value; }
        }

        #endregion
        #endregion
    }
}
