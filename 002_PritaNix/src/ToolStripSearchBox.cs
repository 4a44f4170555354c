using System;
using System.Windows.Forms;

namespace PritaNix {
    internal sealed class ToolStripSearchBox : ToolStripControlHost { public ToolStripSearchBox() : base(new TextBox()) { } }
}
