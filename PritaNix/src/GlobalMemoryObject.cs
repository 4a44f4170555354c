using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// An HGLOBAL storage medium taken from a data object, locked while this object lives and
    /// released on Dispose.
    /// </summary>
    internal sealed class GlobalMemoryObject : IDisposable {
        private STGMEDIUM medium;
        private bool disposed;

        public GlobalMemoryObject(STGMEDIUM medium) {
            this.medium = medium;
            HGlobal = medium.unionmember;
            // Pointer stays zero when the lock fails, and Dispose then skips the unlock.
            Pointer = PInvoke.GlobalLock(HGlobal);
        }

        public IntPtr HGlobal { get; private set; }
        public IntPtr Pointer { get; private set; }

        /// <summary>
        /// This is the size of the whole block as the system reports it, cast to int.
        /// </summary>
        public int Size => (int)GlobalSize(HGlobal);

        [DllImport("kernel32.dll")]
        private static extern UIntPtr GlobalSize(IntPtr hMem);

        public void Dispose() {
            if(!disposed) {
                // The flag is set first, so a second Dispose releases the medium only once.
                disposed = true;
                if(Pointer != IntPtr.Zero) {
                    // The block is unlocked before the medium is released, because the release
                    // frees the memory behind Pointer.
                    PInvoke.GlobalUnlock(HGlobal);
                    Pointer = IntPtr.Zero;
                }
                PInvoke.ReleaseStgMedium(ref medium);
            }
        }
    }
}
