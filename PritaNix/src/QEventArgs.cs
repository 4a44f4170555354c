using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Tab events: the tab and its index, the tab control action that caused the event and
    /// whether it came from the keyboard. Handlers set Cancel to stop a selection change.
    /// </summary>
    internal sealed class QEventArgs : EventArgs {
        public QEventArgs(QTabItem tab) : this(tab, -1, false, TabControlAction.Selected, false) {
        }

        public QEventArgs(QTabItem tab, int index, bool cancel, TabControlAction action, bool byKey) {
            Tab = tab;
            Index = index;
            Cancel = cancel;
            Action = action;
            ByKey = byKey;
        }

        public QTabItem Tab { get; private set; }
        public int Index { get; private set; }
        public bool Cancel { get; set; }
        public TabControlAction Action { get; private set; }
        public bool ByKey { get; private set; }
        public ShellItem ShellItem { get; set; }
        public int NewValue { get; set; }
        public IList<QTabItem> TabItems { get; set; }
    }
}
