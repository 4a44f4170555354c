/*
 * Tracks the input method context of one window: the constructor gets it, IsOpen reports whether a
 * composition is in progress, and Dispose releases it with the same window handle.
 */
using System;

namespace PritaNix.Interop {
    internal sealed class IMEDetector : IDisposable {
        private IntPtr hwnd;
        private IntPtr himc;
        private const int GCS_COMPATTR = 0x0010, IMM_ERROR_NODATA = -1, IMM_ERROR_GENERAL = -2;

        public IMEDetector(IntPtr hwnd) {
            this.hwnd = hwnd;
            himc = PInvoke.ImmGetContext(hwnd);
        }

        public bool IsOpen {
            get {
                if(himc != System.IntPtr.Zero) {
                    // With a null buffer and zero length, the call returns only the size the
                    // attributes need. Requiring more than zero rules out both an empty
                    // composition and the negative error codes.
                    if(PInvoke.ImmGetOpenStatus(himc) && (PInvoke.ImmGetCompositionString(himc, GCS_COMPATTR, IntPtr.Zero, 0) > 0)) {
                        return true;
                    }
                }
                return false;
            }
        }

        public void Dispose() {
            if(himc != System.IntPtr.Zero) {
                PInvoke.ImmReleaseContext(hwnd, himc);
                himc = System.IntPtr.Zero;
            }
        }
    }
}
