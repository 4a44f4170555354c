using System;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Tells the user of a failure: what kind it is, the item it concerns, and (for links and
    /// files) the path that could not be reached.
    /// </summary>
    internal static class ErrorDialog {
        private static string Heading(ErrorKind kind) {
            switch(kind) {
                case ErrorKind.DeadLink: return "The target of the link can't be found:";
                case ErrorKind.FileNotFound: return "The file can't be found:";
                case ErrorKind.EmptyGroup: return "These groups have no items:";
                case ErrorKind.UnknownGroupName: return "There are no groups of these names:";
                case ErrorKind.InvalidGroupMember: return "These groups hold items that can't be opened:";
                case ErrorKind.ForbiddenCommandDuplication: return "This command can't be added twice:";
                case ErrorKind.EnableShellExecuteHooksNotFound: return "Shell execute hooks are not enabled in this system.";
            }
            return null;
        }

        public static void Show(ErrorKind kind, IntPtr hwnd, string text, string caption = null, string path = null) {
            string heading = Heading(kind);
            string message = heading == null ? text : text == null ? heading : heading + "\r\n\r\n" + text;
            if(!string.IsNullOrEmpty(path)) {
                message += "\r\n\r\n" + path;
            }
            MessageBoxIcon icon = kind == ErrorKind.CommandItemException || kind == ErrorKind.InvalidLanguageXMLFile ? MessageBoxIcon.Hand : MessageBoxIcon.Exclamation;
            MessageForm.Show(hwnd, message, caption ?? "EvbeTec", MessageBoxButtons.OK, icon);
        }

        /// <summary>
        /// A navigation (by the Back or Forward key, or otherwise) that the folder refused.
        /// </summary>
        public static void ShowOnNavigationCanceled(string path, bool forBackKey, IntPtr hwnd) {
            MessageForm.Show(hwnd, "The folder can't be opened:\r\n\r\n" + path + (forBackKey ? "\r\n\r\nIt is skipped in the history." : string.Empty), "EvbeTec", MessageBoxIcon.Exclamation, 10000);
        }

        /// <summary>
        /// A drive that isn't ready (no disc, disconnected).
        /// </summary>
        public static void ShowOnDriveError(string path, IntPtr hwnd) {
            MessageForm.Show(hwnd, "The drive is not ready:\r\n\r\n" + path, "EvbeTec", MessageBoxIcon.Exclamation, 10000);
        }
    }
}
