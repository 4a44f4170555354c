using System;
using System.Threading;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// A message loop on its own STA thread for shell lookups that may be slow, such as info
    /// tips of network items, so the UI thread never waits on them.
    /// </summary>
    internal static class QConcurrent {
        private static Control c;

        public static void StartMessageLoop() {
            Thread thread = new Thread(() => {
                c = new Control();
                c.CreateControl();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        private static bool Alive => c != null && c.IsHandleCreated;

        /// <summary>
        /// Fetches the info tip of pathData's item on the loop thread, then repaints the target
        /// (or sets its text when SetTextOnResolved) on the target's own thread.
        /// </summary>
        public static void GetSlowTip(PathData pathData, Control target) {
            if(pathData.Resolving || pathData.Resolved) {
                return;
            }
            pathData.Resolving = true;
            Action work = () => {
                try {
                    using(var si = ShellMethods.IsIDLNullOrEmpty(pathData.IDL) ? new ShellItem(pathData.Path) : new ShellItem(pathData.IDL, false)) {
                        if(si.Available) {
                            pathData.strInfo = ShellMethods.GetShellInfoTipText(si, false);
                        }
                    }
                }
                catch(Exception) {
                }
                pathData.Resolved = true;
                pathData.Resolving = false;
                if(target.IsHandleCreated && !target.IsDisposed) {
                    target.BeginInvoke((Action)(() => {
                        if(pathData.SetTextOnResolved) {
                            target.Text = pathData.strInfo;
                        }
                        target.Invalidate();
                    }));
                }
            };
            if(Alive) {
                c.BeginInvoke(work);
            }
            else {
                ThreadPool.QueueUserWorkItem(_ => work());
            }
        }
    }
}
