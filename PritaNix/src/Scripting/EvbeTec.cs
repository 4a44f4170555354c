/*
 * Exposes a COM-visible object with a fixed GUID, whose methods let script callers show a message
 * box, open a path, and get a file hash. CreateContext builds the link to the explorer-manager
 * window only once, and only on request. It reads that window's handle from the user registry root
 * and keeps it only when the window matches the current foreground window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix.Scripting {
    [Guid("BE01D817-0157-4951-82AD-2067C44C5312"), ComVisible(true)]
    public class EvbeTec {

        private ExplorerManagerFacade messenger;

        public EvbeTec() {
        }

        private void CreateContext() {
            if(messenger == null) {
                // Check if the foreground window of this window station
                // is from the same process as the process that runs the active
                // instance of EvbeTec.
                int pid;
                int foregroundPID = PInvoke.GetWindowThreadProcessId(PInvoke.GetForegroundWindow(), out pid);
                using(var settingKey = RegistryUtil.OpenUserRoot(false)) {
                    if(settingKey != null) {
                        var hwnd = RegistryUtil.ReadPtr("ExplorerManager", settingKey);
                        int tempPid;
                        int myPid = PInvoke.GetWindowThreadProcessId(hwnd, out tempPid);
                        // Both the returned thread ids and the out process ids must match;
                        // otherwise messenger stays null and a later call tries again.
                        if(pid == tempPid && foregroundPID == myPid) {
                            messenger = new ExplorerManagerFacade(hwnd);
                        }
                    }
                }
            }
        }

        public void SetContext(int nContext) {
        }

        public void Alert(object s) {
            // A null argument throws before any box is shown.
            MessageBox.Show(s.ToString());
        }

        public void Open(string path) {
            // The path is started only if the wrapper reports it available, and the wrapper is
            // disposed afterwards.
            using(var idl = new IDLWrapper(path)) {
                if(idl.Available) {
                    System.Diagnostics.Process.Start(path);
                }
            }
        }

        public string GetHash(string path, int nHash) {
            return FileHashComputer.GetForPath(path, nHash);
        }
    }
}
