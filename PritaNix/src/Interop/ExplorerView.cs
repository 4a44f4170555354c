/*
 * Wraps the folder view shown by the file manager window's own shell browser. The constructor
 * finds the list view and shell view windows once and binds compatibleView directly, without the
 * base Initialize, so it attaches no list view hook.
 */
using System;

namespace PritaNix.Interop {
    /// <summary>
    /// The window's own folder view: the active shell view of the file manager window's shell
    /// browser.
    /// </summary>
    internal sealed class ExplorerView : CustomViewBase {
        public ExplorerView(IShellBrowser sb, IntPtr hwndExplorer) {
            ShellBrowser = sb;
            ExplorerHandle = hwndExplorer;
            VistaLayout = WindowUtil.GetListView(sb, out IntPtr hwndListView, out IntPtr hwndShellView);
            ListViewHandle = hwndListView;
            ShellViewHandle = hwndShellView;
            compatibleView.Initialize(hwndListView, sb);
        }

        public override void OnViewCreated(IShellView shellView) {
        }

        public override IShellView ShellView {
            // Asks the browser on every read, so each reader gets a new reference to release
            // (hence ReleaseShellView) or null on failure; writes are ignored.
            get { return ShellBrowser.QueryActiveShellView(out IShellView shellView) == 0 ? shellView : null; }
            protected set { }
        }

        public override bool ReleaseShellView => true;

        public override NavigationPane NavigationPane => null;
    }
}
