/*
 * Exposes a shell view's items to type-ahead selection. The constructor casts the view to
 * IFolderView2 for the count, the focus, item pidls and selection, and to IFolderView for the
 * folder that turns a pidl into display text. Item takes a snapshot of one index and its name.
 * Dispose releases the folder and, only when fRelease is set, the view.
 */
using System;
using System.Runtime.InteropServices;

namespace PritaNix.Interop {
    /// <summary>
    /// A shell view's items for type-ahead selection: their display names, the focused one, and
    /// selecting one (and only it). Releases the view on Dispose when asked to.
    /// </summary>
    internal sealed class ViewIncrementalSelectionCollection : IIncrementalSelectionCollection, IDisposable {
        /// <summary>
        /// Dispose sets this to null, and releases it first only when fRelease is true.
        /// </summary>
        private IShellView shellView;
        private readonly bool fRelease;
        /// <summary>
        /// This is null when the view lacks IFolderView2; then Count is 0, FocusedItem is -1, every
        /// Text is empty and selecting does nothing.
        /// </summary>
        private readonly IFolderView2 folderView;
        private readonly IShellFolder shellFolder;

        public ViewIncrementalSelectionCollection(IShellView shellView, bool fRelease) {
            this.shellView = shellView;
            this.fRelease = fRelease;
            folderView = shellView as IFolderView2;
            (shellView as IFolderView)?.GetShellFolder(out shellFolder);
        }

        public int Count {
            get {
                int count = 0;
                folderView?.ItemCount(SVGIO.ALLVIEW, out count);
                return count;
            }
        }

        public int FocusedItem {
            get {
                int index = -1;
                folderView?.GetFocusedItem(out index);
                return index;
            }
        }

        /// <summary>
        /// The index is not range checked. If the folder view's Item call fails, a ViewItem with
        /// empty text is still returned. The pidl is freed once its name has been read.
        /// </summary>
        public IIncrementalSelectionItem Item(int index) {
            string text = string.Empty;
            if(folderView != null && folderView.Item(index, out IntPtr pidl) == HResult.Ok) {
                text = ShellMethods.GetDisplayName(shellFolder, pidl, true) ?? string.Empty;
                PInvoke.CoTaskMemFree(pidl);
            }
            return new ViewItem(this, index, text);
        }

        /// <summary>
        /// Only DESELECTOTHERS is passed, aimed at item 0.
        /// </summary>
        public void ClearSelection() {
            folderView?.SelectItem(0, SVSIF.DESELECTOTHERS);
        }

        /// <summary>
        /// shellFolder came from GetShellFolder, so it is always released here, whatever fRelease
        /// says.
        /// </summary>
        public void Dispose() {
            if(shellFolder != null) {
                Marshal.ReleaseComObject(shellFolder);
            }
            if(fRelease && shellView != null) {
                Marshal.ReleaseComObject(shellView);
            }
            shellView = null;
        }

        /// <summary>
        /// Holds an index, not a pidl, so Select acts on whatever item sits at that index when it
        /// is called.
        /// </summary>
        private sealed class ViewItem : IIncrementalSelectionItem {
            private readonly ViewIncrementalSelectionCollection owner;
            private readonly int index;

            public ViewItem(ViewIncrementalSelectionCollection owner, int index, string text) {
                this.owner = owner;
                this.index = index;
                Text = text;
            }

            public string Text { get; private set; }

            public void Select(IncrementalSelectionModes modes = IncrementalSelectionModes.Normal) {
                SVSIF flags = SVSIF.SELECT | SVSIF.FOCUSED | SVSIF.ENSUREVISIBLE;
                // Normal adds DESELECTOTHERS, so only this item stays selected. All without First
                // keeps the other selections. All together with First clears them, so a run of
                // selections starts fresh.
                if(!modes.HasFlag(IncrementalSelectionModes.All) || modes.HasFlag(IncrementalSelectionModes.First)) {
                    flags |= SVSIF.DESELECTOTHERS;
                }
                owner.folderView?.SelectItem(index, flags);
            }
        }
    }
}
