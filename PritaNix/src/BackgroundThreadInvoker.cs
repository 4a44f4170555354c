using System;
using System.Threading;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// The process's own UI thread beside the file manager's: the message listener window and the
    /// preview tips live on it, and slow tips are resolved on it.
    /// </summary>
    internal static class BackgroundThreadInvoker {
        private static Control syncControl;
        private static readonly object syncObj = new object();

        /// <summary>
        /// Starts the thread and its message loop once; returns when it can take calls.
        /// </summary>
        public static void StartMessageLoop() {
            lock(syncObj) {
                if(syncControl != null) {
                    return;
                }
                using(var ready = new ManualResetEvent(false)) {
                    var thread = new Thread(() => {
                        var control = new Control();
                        control.CreateControl();
                        syncControl = control;
                        ready.Set();
                        Application.Run();
                    });
                    thread.IsBackground = true;
                    thread.Name = "BackgroundThreadInvoker";
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                    ready.WaitOne();
                }
            }
        }

        /// <summary>
        /// Runs the action on the thread and waits for it.
        /// </summary>
        public static void Invoke(Action action) {
            StartMessageLoop();
            if(syncControl.InvokeRequired) {
                syncControl.Invoke(action);
            }
            else {
                action();
            }
        }

        private static void BeginInvoke(Action action) {
            StartMessageLoop();
            syncControl.BeginInvoke(action);
        }

        public static void InvokePreview(PreviewAction action, PreviewCommandBucket bucket) {
            BeginInvoke(() => ThumbnailTooltip.InvokePreviewCommand(action, bucket));
        }

        /// <summary>
        /// Reads the item's info tip, which can be slow, away from the caller's thread; the control
        /// is then repainted, or given the text when the path data asks for that.
        /// </summary>
        public static void GetSlowTip(PathData pathData, Control control) {
            pathData.Resolving = true;
            BeginInvoke(() => {
                try {
                    using(var si = new ShellItem(pathData.IDL, false)) {
                        pathData.strInfo = si.Available ? ShellMethods.GetShellInfoTipText(si.PIDL, true) : string.Empty;
                    }
                }
                catch(Exception ex) {
                    DebugUtil.AppendToCriticalExceptionLog(ex, "GetSlowTip");
                    pathData.strInfo = string.Empty;
                }
                pathData.Resolved = true;
                pathData.Resolving = false;
                if(control.IsHandleCreated) {
                    control.BeginInvoke(new Action(() => {
                        if(pathData.SetTextOnResolved) {
                            control.Text = pathData.strInfo;
                        }
                        control.Invalidate();
                    }));
                }
            });
        }
    }
}
