using System;
using System.Diagnostics;

namespace PritaNix {
    /// <summary>
    /// The command item of a drive or other item of the computer folder; Path is its root path,
    /// and running it opens the item.
    /// </summary>
    internal sealed class MyComputerCommandItem : IMenuCommandItemBasic {
        public MyComputerCommandItem(IntPtr pidl, string path, string displayText) {
            Pidl = pidl;
            Path = path;
            DisplayText = displayText;
        }

        public IntPtr Pidl { get; private set; }
        public string Path { get; private set; }
        public string DisplayText { get; private set; }
        public IMenuCommandItemBasic Parent { get; set; }
        public bool ExecuteHoldMode { get { return false; } }
        public bool NeedsUpdate { get; set; }

        public void Execute() {
            Process.Start(Path);
        }
    }
}
