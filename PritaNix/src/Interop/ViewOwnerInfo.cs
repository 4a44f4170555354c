/*
 * Pairs an ExplorerManager with an optional TabBarBase, which is null when the caller omits it;
 * both are set once by the constructor.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace PritaNix.Interop {
    internal sealed class ViewOwnerInfo {
        public ViewOwnerInfo(ExplorerManager explorerManager, TabBarBase tabBar = null) {
            TabBar = tabBar;
            ExplorerManager = explorerManager;
        }
        public TabBarBase TabBar { get; private set; }
        public ExplorerManager ExplorerManager { get; private set; }
    }
}
