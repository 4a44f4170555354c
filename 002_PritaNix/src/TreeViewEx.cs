using System;
using System.Windows.Forms;

namespace PritaNix {
    internal class TreeViewEx : TreeView { }
}
