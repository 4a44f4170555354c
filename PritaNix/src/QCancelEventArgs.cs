using System.ComponentModel;

namespace PritaNix {
    /// <summary>
    /// Raised around renaming a menu item; DisplayName carries the new name and Cancel refuses it.
    /// </summary>
    internal sealed class QCancelEventArgs : CancelEventArgs {
        public QCancelEventArgs(QMenuItem qmi, string displayName) {
            QMenuItem = qmi;
            DisplayName = displayName;
        }

        public QMenuItem QMenuItem { get; private set; }
        public string DisplayName { get; set; }
    }
}
