using System;
using System.IO;

namespace PritaNix {
    /// <summary>
    /// Keeps the exceptions nothing else can report in the user's log file, one entry each.
    /// </summary>
    internal static class DebugUtil {
        private static readonly object syncObj = new object();

        public static void AppendToCriticalExceptionLog(Exception ex, string optional = null) {
            try {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EvbeTec");
                Directory.CreateDirectory(dir);
                lock(syncObj) {
                    File.AppendAllText(Path.Combine(dir, "CriticalErrors.log"),
                        DateTime.Now.ToString("s") + (String.IsNullOrEmpty(optional) ? String.Empty : " " + optional) + Environment.NewLine + ex + Environment.NewLine + Environment.NewLine);
                }
            }
            catch {
                // Logging must never throw in the code it reports on.
            }
        }
    }
}
