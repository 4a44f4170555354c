using System;
using System.IO;
using System.Threading;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// Waits for a network path to answer, at most the given time, so a dead server never
    /// freezes the caller. On success IDL holds the path's ID list.
    /// </summary>
    internal sealed class Resolver : IDisposable {
        private Thread thread;

        public byte[] IDL { get; private set; }
        public bool IsModalDialogShown { get; private set; }

        /// <summary>
        /// The time budget shared by the resolves of one opening.
        /// </summary>
        public static int InitializeResolverLongTimeout() {
            return Config.ResolverLongTimeout;
        }

        public bool Do(string path, ResolveOption opt, int msecTimeout, IntPtr hwnd) {
            if(string.IsNullOrEmpty(path)) {
                return false;
            }
            bool fExists = false;
            thread = new Thread(() => {
                try {
                    fExists = Directory.Exists(path) || File.Exists(path);
                }
                catch(Exception) {
                }
            }) { IsBackground = true };
            thread.Start();
            if(!thread.Join(Math.Max(msecTimeout, 0)) || !fExists) {
                return false;
            }
            IDL = ShellMethods.GetIDLData(path);
            return !ShellMethods.IsIDLNullOrEmpty(IDL);
        }

        public void Dispose() {
            // A lookup still waiting on the network is left to end on its own.
            thread = null;
        }
    }
}
