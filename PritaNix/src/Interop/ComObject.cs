/*
 * Owns one COM reference and releases it exactly once: Dispose passes it to
 * QMarshal.ReleaseComObject and clears the field, and after that Instance throws
 * ObjectDisposedException.
 */
using System;

namespace PritaNix.Interop {
    internal sealed class ComObject<T> : IDisposable {
        private T comObject;
        private bool fDisposed;

        public ComObject(T comObject) {
            this.comObject = comObject;
        }

        public T Instance {
            get {
                if(fDisposed) {
                    throw new ObjectDisposedException("comObject");
                }
                return comObject;
            }
        }

        /// <summary>
        /// The disposed flag is not checked here, so after Dispose the cleared field makes this
        /// return true for reference types.
        /// </summary>
        public bool IsNull() => comObject == null;

        public void Dispose() {
            if(!fDisposed) {
                fDisposed = true;
                QMarshal.ReleaseComObject(comObject);
                comObject = default(T);
            }
        }
    }
}
