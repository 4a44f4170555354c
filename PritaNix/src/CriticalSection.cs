using System;
using System.Threading;

namespace PritaNix {
    /// <summary>
    /// A section guarded by a named mutex, shared by every process that uses the same name: the
    /// constructor waits for it at most the timeout given, Dispose leaves it.
    /// </summary>
    internal sealed class CriticalSection : IDisposable {
        private Mutex mutex;

        public CriticalSection(string name, int msecTimeout) {
            mutex = new Mutex(false, name);
            try {
                Timeouted = !mutex.WaitOne(msecTimeout);
            }
            catch(AbandonedMutexException) {
                // The process that held it ended inside the section; this thread owns it now.
            }
        }

        /// <summary>
        /// The section wasn't entered in time; the caller skips its work.
        /// </summary>
        public bool Timeouted { get; private set; }

        public void Dispose() {
            if(mutex != null) {
                if(!Timeouted) {
                    mutex.ReleaseMutex();
                }
                mutex.Dispose();
                mutex = null;
            }
        }
    }
}
