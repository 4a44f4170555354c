using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace PritaNix {
    /// <summary>
    /// Tells whether a path's drive is ready without waiting on a dead network drive: a drive seen
    /// before answers from the last check, and is checked again in the background.
    /// </summary>
    internal static class DriveMonitor {
        private static readonly Dictionary<string, bool> dicReady = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public static void Initialize() {
            foreach(DriveInfo drive in DriveInfo.GetDrives()) {
                string root = drive.Name;
                ThreadPool.QueueUserWorkItem(_ => Check(root));
            }
        }

        public static bool IsReady(string path) {
            string root;
            try {
                root = Path.GetPathRoot(path);
            }
            catch(ArgumentException) {
                return false;
            }
            if(String.IsNullOrEmpty(root)) {
                return false;
            }
            bool ready;
            lock(dicReady) {
                if(!dicReady.TryGetValue(root, out ready)) {
                    return Check(root);
                }
            }
            ThreadPool.QueueUserWorkItem(_ => Check(root));
            return ready;
        }

        private static bool Check(string root) {
            bool ready;
            try {
                ready = new DriveInfo(root).IsReady;
            }
            catch(Exception) {
                ready = false;
            }
            lock(dicReady) {
                dicReady[root] = ready;
            }
            return ready;
        }
    }
}
