/*
 * Delays showing a preview for the hovered or focused item, using a Windows Forms timer whose tick
 * calls the supplied callback. ShowPreview records the hit-test result and then either calls the
 * callback at once with true, or starts the timer for Config.PreviewDelayOnView milliseconds. When
 * the timer ticks, it stops and calls the callback with false. Clear forgets the target so the
 * same index can be scheduled again.
 */
using System;

namespace PritaNix {
    using PritaNix.Interop;
    using System.Windows.Forms;

    #region PreviewDelayer Class
    internal sealed class PreviewDelayer : IDisposable {
        private Timer timer;
        private Action<bool> showPreview;
        private bool disposed;

        public PreviewDelayer(Action<bool> showPreview) {
            this.timer = new Timer();
            this.timer.Tick += new EventHandler(timer_Tick);
            this.showPreview = showPreview;
        }

        /// <summary>
        /// A request for the index that is already current is ignored and returns false, so
        /// repeated hit tests over one item neither restart the delay nor call the callback twice.
        /// A new index stops any running timer first, so only the latest target fires. Returns
        /// false after Dispose as well.
        /// </summary>
        public bool ShowPreview(QHitTestInfo hitTestInfo, bool fByKey, bool fNoDelay = false) {
            if(!this.disposed) {
                if(HitTestInfo == null || hitTestInfo.index != HitTestInfo.index) {
                    this.timer.Stop();
                    HitTestInfo = hitTestInfo;
                    ByKey = fByKey;
                    if(fNoDelay || Config.PreviewDelayOnView == 0) {
                        this.showPreview(true);
                    } else {
                        this.timer.Interval = Config.PreviewDelayOnView;
                        this.timer.Start();
                    }
                    return true;
                }
            }
            return false;
        }

        #region Dispose

        public void Dispose() {
            if(!this.disposed) {
                this.disposed = true;
                this.timer.Dispose();
            }
        }

        #endregion

        #region Properties

        public int Index {
            get {
                if(HitTestInfo != null) {
                    return HitTestInfo.index;
                }
                return -1;
            }
        }

        public QHitTestInfo HitTestInfo { get; set; }
        public bool ByKey { get; set; }

        /// <summary>
        /// True while the timer is still counting down to a delayed preview.
        /// </summary>
        public bool Pending {
            get { return this.timer.Enabled; }
        }

        #endregion

        public void Clear() {
            this.timer.Stop();
            HitTestInfo = null;
        }

        public bool Cleared {
            get { return HitTestInfo == null; }
        }

        private void timer_Tick(object sender, EventArgs e) {
            this.timer.Stop();
            this.showPreview(false);
        }
    }

    #endregion // PreviewDelayer Class
}
