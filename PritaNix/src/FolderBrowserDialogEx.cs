using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// The shell's folder browser (SHBrowseForFolder) for ID lists: it starts at InitialFolder and
    /// gives the chosen folder in PIDL, which the caller frees. SelectionChangeCallback sees each
    /// folder the user moves to.
    /// </summary>
    internal sealed class FolderBrowserDialogEx : CommonDialog {
        private const int BFFM_INITIALIZED = 1;
        private const int BFFM_SELCHANGED = 2;
        /// <summary>
        /// WM_USER plus 103. With wParam zero, the dialog reads lParam as a PIDL rather than as a
        /// path string.
        /// </summary>
        private const int BFFM_SETSELECTIONW = 0x0400 + 103;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct BROWSEINFO {
            public IntPtr hwndOwner;
            public IntPtr pidlRoot;
            public IntPtr pszDisplayName;
            public string lpszTitle;
            public int ulFlags;
            public BrowseCallbackProc lpfn;
            public IntPtr lParam;
            public int iImage;
        }

        [DllImport("shell32.dll", EntryPoint = "SHBrowseForFolderW", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHBrowseForFolder(ref BROWSEINFO lpbi);
        [DllImport("user32.dll", EntryPoint = "SendMessageW")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", EntryPoint = "SetWindowTextW", CharSet = CharSet.Unicode)]
        private static extern bool SetWindowText(IntPtr hWnd, string text);

        public IntPtr InitialFolder { get; set; }
        public IntPtr PIDL { get; private set; }
        public string Title { get; set; }
        public string CaptionText { get; set; }
        public bool ShowNewFolderButton { get; set; }
        public bool ShowEditBox { get; set; }
        public Action<IntPtr, IntPtr> SelectionChangeCallback { get; set; }

        public DialogResult ShowDialog(IntPtr hwndOwner) {
            // A zero handle passes no owner instead of wrapping a null window.
            return ShowDialog(hwndOwner == IntPtr.Zero ? null : new Win32Window(hwndOwner));
        }

        public override void Reset() {
            // PIDL is only zeroed, not freed, so the caller must free a returned ID list before
            // calling Reset.
            InitialFolder = PIDL = IntPtr.Zero;
            Title = CaptionText = null;
            ShowNewFolderButton = ShowEditBox = false;
            SelectionChangeCallback = null;
        }

        protected override bool RunDialog(IntPtr hwndOwner) {
            // Runs on the dialog's thread while SHBrowseForFolder blocks. For BFFM_SELCHANGED,
            // lParam is the PIDL of the newly selected folder.
            BrowseCallbackProc callback = (hwnd, uMsg, lParam, lpData) => {
                if(uMsg == BFFM_INITIALIZED) {
                    if(InitialFolder != IntPtr.Zero) {
                        SendMessage(hwnd, BFFM_SETSELECTIONW, IntPtr.Zero, InitialFolder);
                    }
                    if(CaptionText != null) {
                        SetWindowText(hwnd, CaptionText);
                    }
                }
                else if(uMsg == BFFM_SELCHANGED && SelectionChangeCallback != null) {
                    SelectionChangeCallback(hwnd, lParam);
                }
                // The browse callback must return zero.
                return 0;
            };
            BrowseInfoFlags flags = BrowseInfoFlags.BIF_NEWDIALOGSTYLE | BrowseInfoFlags.BIF_RETURNONLYFSDIRS;
            if(!ShowNewFolderButton) {
                flags |= BrowseInfoFlags.BIF_NONEWFOLDERBUTTON;
            }
            if(ShowEditBox) {
                flags |= BrowseInfoFlags.BIF_EDITBOX;
            }
            var bi = new BROWSEINFO { hwndOwner = hwndOwner, lpszTitle = Title, ulFlags = (int)flags, lpfn = callback };
            PIDL = SHBrowseForFolder(ref bi);
            // The delegate is marshalled as a function pointer inside bi, so it is kept alive
            // until the dialog can no longer call it.
            GC.KeepAlive(callback);
            // Cancel yields a zero ID list, so PIDL stays zero and the result is false.
            return PIDL != IntPtr.Zero;
        }
    }
}
