/*
 * Holds the explorer-manager window handle passed in once; GetTabCount reports a fixed 5.
 */
namespace PritaNix.Scripting {
    internal sealed class ExplorerManagerFacade {
        public ExplorerManagerFacade(nint hwnd) {
            Handle = hwnd;
        }

        public nint Handle { get; private set; }

        public int GetTabCount() {
            return 5;
        }
    }
}
