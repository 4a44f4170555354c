/*
 * Scoped lock for a using block: the constructor blocks until it enters read or write mode on the
 * given lock, and Dispose leaves the same mode.
 */
using System;
using System.Threading;

namespace PritaNix {
    /// <summary>
    /// Holds a read or write lock of a ReaderWriterLockSlim until disposed.
    /// </summary>
    internal sealed class Locker : IDisposable {
        private ReaderWriterLockSlim rwLock;
        private readonly bool fWrite;

        public Locker(ReaderWriterLockSlim rwLock, bool fWrite) {
            this.rwLock = rwLock;
            this.fWrite = fWrite;
            if(fWrite) {
                rwLock.EnterWriteLock();
            }
            else {
                rwLock.EnterReadLock();
            }
        }

        public void Dispose() {
            if(rwLock != null) {
                if(fWrite) {
                    rwLock.ExitWriteLock();
                }
                else {
                    rwLock.ExitReadLock();
                }
                // Clearing the field makes a second Dispose do nothing instead of exiting the lock
                // again.
                rwLock = null;
            }
        }
    }
}
