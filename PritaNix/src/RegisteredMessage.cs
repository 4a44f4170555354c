/*
 * Turns each message name into a window message number that every process in the session shares.
 * All of them are registered once, when the class is first used, so windows in different processes
 * and threads send and check the same values.
 */
using System.Runtime.InteropServices;

namespace PritaNix {
    /// <summary>
    /// The window messages the windows of the suite exchange across threads and processes,
    /// registered by name so every process gets the same numbers.
    /// </summary>
    internal static class RegisteredMessage {
        public static readonly int ShellContextmenuHandler = Register("ShellContextmenuHandler");
        public static readonly int InvokeInDesktopThread = Register("InvokeInDesktopThread");
        public static readonly int GetExplorerManagerWindow = Register("GetExplorerManagerWindow");
        public static readonly int AreYouExtraView = Register("AreYouExtraView");
        public static readonly int SetModal = Register("SetModal");
        public static readonly int ShowDesktopToolMenu = Register("ShowDesktopToolMenu");
        public static readonly int ShowDesktopContentsMenu = Register("ShowDesktopContentsMenu");
        public static readonly int SelectItem = Register("SelectItem");
        public static readonly int NotifyPreviewTipEvent = Register("NotifyPreviewTipEvent");

        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessageW", CharSet = CharSet.Unicode)]
        private static extern int RegisterWindowMessage(string lpString);

        private static int Register(string name) {
            // The prefix keeps these names apart from other programs' names. The same string gives
            // the same number in every process, from 0xC000 to 0xFFFF, or 0 if registration fails.
            return RegisterWindowMessage("EvbeTec_" + name);
        }
    }
}
