using System;
using System.Windows.Forms;

namespace PritaNix {
    internal sealed class FolderBrowserDialogEx : CommonDialog { protected override bool RunDialog(IntPtr hwndOwner) { return false; } public override void Reset() { } }
}
