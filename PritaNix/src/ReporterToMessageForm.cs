/*
 * Reports file-read progress to a message window. SetHwnd with a file name hands the name and the
 * counts to the window synchronously before freeing the name's buffer. Progress posts its values
 * to the stored window without waiting.
 */
using System;
using System.Runtime.InteropServices;

using PritaNix.Interop;

namespace PritaNix {
    internal sealed class ReporterToMessageForm : IFileReadReporter {
        public IntPtr hwndMF;
        public IntPtr hwndParent;
        private int count;

        public ReporterToMessageForm(int count, IntPtr hwndParent) {
            this.count = count;
            this.hwndParent = hwndParent;
        }

        public void Progress(int n, int option = 0) {
            // PostMessage returns at once, so the window handles progress values after this call
            // returns, in queue order.
            PInvoke.PostMessage(hwndMF, 0x8000, (IntPtr)n, (IntPtr)option);
        }

        public void SetHwnd(IntPtr hwnd, int n, string fileName) {
            hwndMF = hwnd;

            // wParamにはfileNameのポインタ
            IntPtr pFileName = Marshal.StringToCoTaskMemUni(fileName);
            // SendMessage returns only after the window has handled each message, so the string
            // buffer is freed after both messages have been processed.
            PInvoke.SendMessage(hwnd, 0x8006, pFileName, IntPtr.Zero);
            PInvoke.SendMessage(hwnd, 0x8004, (IntPtr)n, (IntPtr)count);
            Marshal.FreeCoTaskMem(pFileName);
        }

        public void SetHwnd(IntPtr hwnd) {
            hwndMF = hwnd;
        }

        public long FileSize { get; set; }
    }
}
