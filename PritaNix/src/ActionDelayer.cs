using System;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Runs work a little later on the calling (UI) thread, through a timer of its message loop.
    /// </summary>
    internal static class ActionDelayer {
        /// <summary>
        /// Runs the action once, msecDelay after now.
        /// </summary>
        public static void Add(Action action, int msecDelay) {
            Add(() => { action(); return true; }, msecDelay, msecDelay, 1);
        }

        /// <summary>
        /// Runs the action every msecInterval until it returns true, it has run maxCount times or
        /// msecTimeout has passed.
        /// </summary>
        public static void Add(Func<bool> action, int msecInterval, int msecTimeout, int maxCount) {
            var timer = new Timer { Interval = msecInterval };
            int count = 0, start = Environment.TickCount;
            timer.Tick += (sender, e) => {
                if(action() || ++count >= maxCount || Environment.TickCount - start >= msecTimeout) {
                    timer.Dispose();
                }
            };
            timer.Start();
        }
    }
}
