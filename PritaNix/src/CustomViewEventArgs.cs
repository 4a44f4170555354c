using System;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// An event of a view: its kind and the window message behind it. A handler that sets
    /// Handled keeps the view from processing the message.
    /// </summary>
    internal sealed class CustomViewEventArgs : EventArgs {
        public CustomViewEventArgs(CustomViewEventKind kind, Message message, bool isControlPanel = false) {
            Kind = kind;
            Message = message;
            IsControlPanel = isControlPanel;
        }

        public CustomViewEventKind Kind { get; private set; }
        public Message Message { get; private set; }
        public bool IsControlPanel { get; private set; }
        public bool Handled { get; set; }
    }
}
