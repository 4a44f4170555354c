/*
 * Appends one tab-separated line per file operation or undo/redo to a log under local application
 * data, only while LogFileOperations is on.
 */
using System;
using System.IO;

namespace PritaNix {
    /// <summary>
    /// Writes file operations (and undo/redo) to a log file in the user's local application
    /// data, one tab-separated line each, while the LogFileOperations setting is on.
    /// </summary>
    internal static class OperationLogger {
        public enum LogSite {
            Unknown,
            Desktop,
            DragDrop,
            Renamer,
        }

        public enum LogOperation {
            Copy,
            Move,
            Delete,
            Rename,
            NewItem,
            Undo,
            Redo,
        }

        private static readonly object syncRoot = new object();

        public static string LogPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EvbeTec", "FileOperations.log");

        public static void Add(LogOperation operation, LogSite site, string source = null, string destination = null) {
            if(!Config.Bool(Scts.LogFileOperations)) {
                return;
            }
            // Null paths become empty fields; for example, a drag-drop copy logs the time, Copy,
            // DragDrop, the source and the destination.
            string line = string.Join("\t", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), operation, site, source ?? string.Empty, destination ?? string.Empty);
            try {
                // The lock serializes appends from threads in this process, and the directory is
                // created before each write in case it is missing.
                lock(syncRoot) {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
                    File.AppendAllText(LogPath, line + Environment.NewLine);
                }
            }
            catch(Exception) {
            }
        }
    }
}
