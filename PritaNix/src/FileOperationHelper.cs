/*
 * Static file-system helpers: copying a folder tree without its files, writing script text files
 * controlled by mode flags, creating an empty file along with its folders, and batch renaming
 * through the shell's IFileOperation from given names or clipboard lines. Batch rename pairs names
 * with paths by index and can keep each file's extension via BuildName. Most failures are caught:
 * the skeleton copy shows an error dialog, the text writer shows a message box unless silenced,
 * and the clipboard rename returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
	internal static class FileOperationHelper {
        #region フォルダのスケルトンコピー
        /// <summary>
        /// フォルダのスケルトンコピー
        /// </summary>
        /// <param name="pathSource">コピー元のフォルダパス。</param>
        /// <param name="pathDestin">コピー先の親フォルダパス。</param>
        /// <returns>成功のときはtrue。</returns>
        public static bool CopyFolderSkelton(string pathSource, string pathDestin, Win32Window ownerErrorDialog, bool fCopyAttributes = false) {
            // Returns true only when both folders exist and the copy finishes; any exception is
            // shown in an error dialog owned by ownerErrorDialog, or unowned when it is null, and
            // yields false.
            try {
                DirectoryInfo diSource;
                DirectoryInfo diDestin;
                string dirName;
                DirectoryInfo diNewDestinRoot;
                diSource = new DirectoryInfo(pathSource);
                diDestin = new DirectoryInfo(pathDestin);

                if(diSource.Exists && diDestin.Exists) { // ディレクトリの存在を確認
                    int trialCount = 2;
                    // A name clash gets a counter suffix: if Docs exists in the destination, Docs
                    // (2), then Docs (3) and so on are tried until one is free.
                    string newDirName = dirName = diSource.Name;

                    // 上書き防止。
                    while(Directory.Exists(Path.Combine(pathDestin, newDirName))) {
                        newDirName = dirName + " (" + (trialCount++) + ")";
                    }
                    diNewDestinRoot = diDestin.CreateSubdirectory(newDirName);

                    // diSource is passed both as the starting folder and as the root, so every
                    // copied folder's path is computed relative to it.
                    copyFolderSkeltonCore(diSource, diSource, diNewDestinRoot, fCopyAttributes);

                    return true;
                }
            } catch(Exception ex) {
                IntPtr h = IntPtr.Zero;
                if(ownerErrorDialog != null) h = ownerErrorDialog.Handle;
                MessageForm.Show(h, StringResources.Dialogs.Error[17] + "\n\n" + ex.Message, StringResources.Dialogs.Error[0], MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return false;
        }
        // 再帰呼び出し用。
        private static void copyFolderSkeltonCore(DirectoryInfo diParent, DirectoryInfo diSourceRoot, DirectoryInfo diDestinRoot, bool fCopyAttributes) {
            // Depth-first: each subfolder is created before recursing into it, so a parent always
            // exists when its children are created.
            foreach(DirectoryInfo di in diParent.EnumerateDirectories()) {
                createCorrespondentFolder(di, diSourceRoot, diDestinRoot, fCopyAttributes);
                copyFolderSkeltonCore(di, diSourceRoot, diDestinRoot, fCopyAttributes);
            }
        }
        private static void createCorrespondentFolder(DirectoryInfo diSource, DirectoryInfo diSourceRoot, DirectoryInfo diDestinRoot, bool fCopyAttributes) {
            string srcRoot = diSourceRoot.FullName;
            string sourcePath = diSource.FullName;
            // With any trailing separator trimmed, Substring(srcRoot.Length + 1) skips exactly one
            // separator; for root C:\Src and source C:\Src\A\B the relative name is A\B.
            srcRoot = srcRoot.TrimEnd(Path.DirectorySeparatorChar);      // 後について回るやつは消す必要が萌える

            if(sourcePath.Length <= srcRoot.Length) { // コピー元のフォルダが、コピー元のルートフォルダよりも下にあるときのみ。
                return;
            }

            // コピー元のフルパスからコピー元のルートフォルダのパスを除き、新規作成フォルダのパスを足す。
            string rootRelativeName = sourcePath.Substring(srcRoot.Length + 1);
            // An empty relative name would map onto the destination root itself, so it is skipped.
            if(rootRelativeName.Length == 0) {
                return;
            }
            // Existing destination folders are reused rather than created again.
            DirectoryInfo nextDest = new DirectoryInfo(Path.Combine(diDestinRoot.FullName, rootRelativeName));     // こっちはPath.~~を通している
            if(!nextDest.Exists) {
                nextDest = diDestinRoot.CreateSubdirectory(rootRelativeName);
            }
            // Copying timestamps and attributes is best-effort; a failure on one folder is
            // swallowed and the copy continues.
            if(fCopyAttributes) {
                try {
                    nextDest.LastWriteTime = diSource.LastWriteTime;
                    nextDest.CreationTime = diSource.CreationTime;
                    nextDest.Attributes = diSource.Attributes;
                } catch {
                }
            }
        }
        #endregion

        #region Scripting File I/O

        /// <summary>
        /// Checks run in order: a directory with the name, an existing file under EnsureNew, a
        /// read-only file, then a missing file under NoCreate each abort with an IOException, shown
        /// in a message box unless Silent is set.
        /// </summary>
        public static void WriteText(string path, string text,
                ScriptingTextFileModes mode = ScriptingTextFileModes.Default,
                Encoding encoding = null, int codePage = 0) {
            try {
                if(Directory.Exists(path)) {
                    throw new IOException("Directory exists by the name.");
                }
                var fi = new FileInfo(path);
                if(fi.Exists) {
                    if(mode.HasFlag(ScriptingTextFileModes.EnsureNew)) {
                        throw new IOException("File exists but overwriting is not allowed.");
                    }
                    if(fi.Attributes.HasFlag(FileAttributes.ReadOnly)) {
                        throw new IOException("The file has Read-Only attribute.");
                    }
                }
                else if(mode.HasFlag(ScriptingTextFileModes.NoCreate)) {
                    throw new IOException("File doesn't exist but creating is not allowed.");
                }
                // With no encoding given, code page 65001 picks UTF-8 with a BOM unless NoBOM is
                // set, 0 picks Encoding.UTF8, and any other number is looked up with
                // Encoding.GetEncoding.
                if(encoding == null) {
                    if(codePage == 65001) {
                        encoding = new UTF8Encoding(!mode.HasFlag(ScriptingTextFileModes.NoBOM));
                    }
                    else if(codePage == 0) {
                        encoding = Encoding.UTF8;
                    }
                    else {
                        encoding = Encoding.GetEncoding(codePage);
                    }
                }
                // The writer appends unless Overwrite is set; SingleLine writes the text without a
                // trailing line break.
                using(var sw = new StreamWriter(path, !mode.HasFlag(ScriptingTextFileModes.Overwrite), encoding)) {
                    if(mode.HasFlag(ScriptingTextFileModes.SingleLine)) {
                        sw.Write(text);
                    }
                    else {
                        sw.WriteLine(text);
                    }
                }
            }
            catch(Exception ex) {
                if(!mode.HasFlag(ScriptingTextFileModes.Silent)) {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        #endregion
        #region ファイルも作るよ
        /// <summary>
        /// parentFolder, when given, is joined with one separator; with fNoOverwrite and an
        /// existing file the method throws or returns null depending on fThrowOnFailed.
        /// </summary>
        public static string CreateNewFileFromPath(string parentFolder, string path, bool fNoOverwrite, bool fThrowOnFailed) {
            if(!String.IsNullOrEmpty(parentFolder)) { // 違和感があるかもしれない
                path = parentFolder + Path.DirectorySeparatorChar + path;
            }

            if(fNoOverwrite && File.Exists(path)) {
                if(fThrowOnFailed) {
                    throw new IOException("Overwriting is not allowed.");
                } else {
                    return null;
                }
            }

            // Missing parent folders are created first so File.Create can succeed; its stream is
            // disposed at once, leaving an empty file or truncating an existing one.
            string folder = Path.GetDirectoryName(path);
            if(!String.IsNullOrEmpty(folder) && !Directory.Exists(folder)) {
                Directory.CreateDirectory(folder);
            }

            using(File.Create(path)) {
            }

            return path;
        }
        #endregion

        #region バッチ名前付け
        public static bool RenameMultiple(string[] paths, string[] names, bool fPreserveExt,
                FileOperationCollision collision, IntPtr hwnd, FileOperationProgressSink progressSink = null) {
            // Names pair with paths by index; names beyond paths.Length become null entries that
            // later count as failures. With fPreserveExt, the source path's extension replaces the
            // new name's own extension.
            var ar = names.Select((string name, int i) => {
                if(i < paths.Length) {
                    string ext = null;
                    if(fPreserveExt) {
                        ext = PathString.GetExtension(paths[i]);
                    }
                    return new { Path = paths[i], Name = BuildName(name, ext) };
                }
                return null;
            });
            IFileOperation pFileOpe = null;
            var lstSis = new List<ShellItem>();
            int dwCookie = 0;

            // A default sink is created and owned only when the caller supplies none; for a
            // caller-supplied sink fops stays null and the using disposes nothing.
            FileOperationProgressSink fops = null; // IDisposable
            if(progressSink == null) {
                fops = new FileOperationProgressSink(true);
                progressSink = fops;
            }
            using(fops) {
                try {
                    pFileOpe = ShellMethods.CreateFileOperation();
                    pFileOpe.SetOwnerWindow(hwnd);
                    pFileOpe.SetOperationFlags(FileRenamer.MakeOperationFlags(collision));
                    pFileOpe.Advise(progressSink, out dwCookie);

                    int nOperations = 0;
                    // Every entry either queues a rename or increments the sink's failure count,
                    // covering null pairs, invalid names and items that could not be queued.
                    foreach(var v in ar) {
                        if(v != null && PathString.IsValidFileName(v.Name)) {
                            // ShellItems are kept in lstSis so they are disposed only after the
                            // operation has run, in the finally block.
                            ShellItem si = new ShellItem(v.Path);
                            lstSis.Add(si);
                            IShellItem shli = si.ComObject;
                            if(shli != null && pFileOpe.RenameItem(shli, v.Name, null).SUCCEEDED()) {
                                nOperations++;
                                continue;
                            }
                        }
                        progressSink.IncrementFailure();
                    }

                    // With no queued renames PerformOperations is not called and false is
                    // returned; otherwise the result is true unless the shell reports an aborted
                    // operation.
                    if(nOperations > 0) {
                        pFileOpe.PerformOperations();
                        bool fAnyOperationsAborted;
                        pFileOpe.GetAnyOperationsAborted(out fAnyOperationsAborted);

                        return !fAnyOperationsAborted;
                    }
                }
                finally {
                    // Unadvise and release run even when an exception is thrown, which then
                    // propagates to the caller after cleanup.
                    if(pFileOpe != null) {
                        pFileOpe.Unadvise(dwCookie);
                        Marshal.ReleaseComObject(pFileOpe);
                    }
                    foreach(ShellItem si in lstSis) {
                        si.Dispose();
                    }
                }
            }

            return false;
        }
        #endregion

        #region クリップボード一括リネーム
        public static bool RenameMultipleClipboard(string[] paths, bool fPreserveExt,
                FileOperationCollision collision, IntPtr hwnd) {
            try {
                string clipCopy;
                // Clipboard text split on CRLF, with empty lines dropped, gives the new names in
                // order; any exception yields false.
                if((clipCopy = Clipboard.GetText()) != null) {
                    string[] names = clipCopy.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    if(names.Length != 0) {
                        return RenameMultiple(
                            paths,
                            names,
                            fPreserveExt,   // 拡張子処理
                            collision,
                            hwnd);
                    }
                }
            }
            catch {
            }
            return false;
        }
        #endregion

        /// <summary>
        /// With fRemoveOldExt the name's own extension is replaced by ext, otherwise ext is
        /// appended; a null ext returns the name unchanged.
        /// </summary>
        public static string BuildName(string name, string ext, bool fRemoveOldExt = true) {
            if(ext != null) {
                if(fRemoveOldExt) {
                    name = PathString.GetFileNameWithoutExtension(name) + ext;
                }
                else {
                    name += ext;
                }
            }
            return name;
        }

        /// <summary>
        /// Sums the lengths of all files in the folder and every subfolder; enumeration errors
        /// propagate to the caller.
        /// </summary>
        public static long GetDirecotrySize(DirectoryInfo di) {
            return di.EnumerateFiles("*", SearchOption.AllDirectories).Sum(fi => fi.Length);
        }
	}
}
