using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A path with the shell's info tip for it, which BackgroundThreadInvoker.GetSlowTip fetches off the UI
    /// thread because it may be slow (network, large folders).
    /// </summary>
    internal sealed class PathData {
        public PathData(string path, string strInfo, byte[] idl, string displayName = null) {
            Path = path;
            this.strInfo = strInfo;
            IDL = idl;
            DisplayName = displayName;
        }

        public string strInfo;
        public string Path { get; private set; }
        public byte[] IDL { get; private set; }
        public string DisplayName { get; private set; }
        public bool Resolved { get; set; }
        public bool Resolving { get; set; }

        /// <summary>
        /// When set, the control the tip was fetched for gets the tip as its text.
        /// </summary>
        public bool SetTextOnResolved { get; set; }
    }
}
