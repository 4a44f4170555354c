using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BitVectors;

namespace PritaNix {
    /// <summary>
    /// The menu of groups, launcher items, history and files. Beyond the base menu it reports
    /// right and middle clicks and mouse moves on its items, lets items be dragged into another
    /// order (within the section they were added under, unless the section is prohibited), renamed
    /// in place and removed after asking, and selects items as their names are typed.
    /// </summary>
    internal class DropDownMenuEx : DropDownMenuBase, IIncrementalSelectionCollection {
        private readonly Dictionary<ToolStripItem, string> itemKeys = new Dictionary<ToolStripItem, string>();
        private readonly ContextMenuMessageHandler messageHandler;
        private ToolStripItem itemReordering;
        private bool fReordered;
        private ToolTip toolTip;

        public event EventHandler<ItemRightClickedEventArgs> ItemRightClicked;
        public event EventHandler<ItemRightClickedEventArgs> ItemMiddleClicked;
        public event EventHandler<ToolStripItemClickedEventArgs> ReorderFinished;
        public event EventHandler<QCancelEventArgs> Renaming;
        public event EventHandler<QCancelEventArgs> Renamed;
        public event EventHandler<QMenuMouseEventArgs> MenuMouseDown;
        public event EventHandler<QMenuMouseEventArgs> MenuMouseUp;
        public event EventHandler<QMenuMouseEventArgs> MenuMouseMove;
        public event MouseEventHandler MenuDragMove;
        public event EventHandler MenuScroll;

        /// <summary>
        /// The button went up over an item that was pressed for a drag, before the drag began.
        /// </summary>
        public event EventHandler MenuMouseUpBeforeDragStart;
        public event EventHandler<QDragEventArgs> QueryDropDescription;
        private EventHandler<QDragEventArgs> dropToMenu;

        /// <summary>
        /// Files dropped on the menu; Index is the place of the item they were dropped on. A menu
        /// takes drops once it has a handler.
        /// </summary>
        public event EventHandler<QDragEventArgs> DropToMenu {
            add { dropToMenu += value; AllowDrop = true; }
            remove { dropToMenu -= value; }
        }

        public DropDownMenuEx(IContainer container) : this(container, false, false, false) {
        }

        public DropDownMenuEx(IContainer container, bool fRespondModKeys, bool fEnableShiftKey) : this(container, fRespondModKeys, fEnableShiftKey, false) {
        }

        public DropDownMenuEx(IContainer container, bool fRespondModKeys, bool fEnableShiftKey, bool fChangeImageSelected) : base(container, fRespondModKeys, fEnableShiftKey, fChangeImageSelected) {
            messageHandler = new ContextMenuMessageHandler(this);
            ProhibitedKey = new List<string>();
            SuppressStartIndex = -1;
        }

        /// <summary>
        /// The sections (keys given to AddItemsRange) whose items keep their order.
        /// </summary>
        public List<string> ProhibitedKey { get; private set; }

        public bool ReorderEnabled { get; set; }
        public bool Renamable { get; set; }
        public IntPtr ExplorerHandle { get; set; }
        public IntPtr DragParentWindow { get; set; }
        public IncrementalSelector IncrementalSelector { get; set; }
        public EventPack EventPack { get; set; }
        public TargetView TargetView { get; set; }

        /// <summary>
        /// The index of the item a drag began on; its click is dropped when the drag has run.
        /// </summary>
        public int SuppressStartIndex { get; set; }
        public bool DragStarted { get; set; }

        /// <summary>
        /// The next mouse move is not reported.
        /// </summary>
        public bool SuppressMouseMoveOnce { get; set; }
        private bool fSuppressMouseUp;
        public QMenuItem DragSourceItem { get; set; }
        public Point DragStartPoint { get; set; }

        /// <summary>
        /// True while the ItemRightClicked handlers (which show the item's context menu) run.
        /// </summary>
        public bool ContextMenuVisible { get; private set; }

        /// <summary>
        /// True while the menu holds only the placeholder that is replaced when it first opens.
        /// </summary>
        public bool OnlyDummyItem {
            get { return Items.Count == 1 && string.IsNullOrEmpty(Items[0].Text); }
        }

        public bool CanScroll {
            get { return Items.Cast<ToolStripItem>().Sum(item => item.Height + item.Margin.Vertical) > ClientSize.Height; }
        }

        /// <summary>
        /// Adds the items as one section named key, whose order the user may change unless the
        /// key is prohibited.
        /// </summary>
        public void AddItemsRange(ToolStripItem[] items, string key) {
            foreach(ToolStripItem item in items) {
                itemKeys[item] = key;
            }
            Items.AddRange(items);
        }

        /// <summary>
        /// Inserts the item into the section named key.
        /// </summary>
        public void InsertItem(int index, ToolStripItem item, string key) {
            itemKeys[item] = key;
            Items.Insert(index, item);
        }

        /// <summary>
        /// Removes every item and section.
        /// </summary>
        public void ItemsClear() {
            itemKeys.Clear();
            Items.Clear();
        }

        /// <summary>
        /// The next button release is ignored, so it chooses no item.
        /// </summary>
        public void SetSuppressMouseUp() {
            fSuppressMouseUp = true;
        }

        private string KeyOf(ToolStripItem item) {
            string key;
            return itemKeys.TryGetValue(item, out key) ? key : null;
        }

        /// <summary>
        /// Closes this menu and every menu it hangs from.
        /// </summary>
        public void ForceClose() {
            ToolStripDropDown root = this;
            while(root.OwnerItem != null && root.OwnerItem.Owner is ToolStripDropDown) {
                root = (ToolStripDropDown)root.OwnerItem.Owner;
            }
            root.Close(ToolStripDropDownCloseReason.CloseCalled);
            Close(ToolStripDropDownCloseReason.CloseCalled);
        }

        /// <summary>
        /// Makes the chain of menus active again after a dialog took the focus.
        /// </summary>
        public void SetActiveFromRoot() {
            var chain = new List<ToolStripDropDown>();
            for(ToolStripDropDown dd = this; dd != null; dd = dd.OwnerItem == null ? null : dd.OwnerItem.Owner as ToolStripDropDown) {
                chain.Insert(0, dd);
            }
            foreach(ToolStripDropDown dd in chain) {
                dd.Focus();
            }
        }

        /// <summary>
        /// Asks (unless the setting says not to) and removes the item: remover updates the data
        /// behind it, then the item leaves the menu. With fCloseIfEmpty an emptied menu closes.
        /// </summary>
        public bool TryRemoveItem(QMenuItem item, string message, string caption, BitVectorArray.Section noDialogSetting, Action<QMenuItem> remover, bool fCloseIfEmpty) {
            if(DialogResult.Yes != MessageForm.Show(Handle, message, caption, MessageBoxIcon.Question, -1, noDialogSetting)) {
                return false;
            }
            remover(item);
            Items.Remove(item);
            itemKeys.Remove(item);
            item.Dispose();
            if(fCloseIfEmpty && Items.Count == 0) {
                Close(ToolStripDropDownCloseReason.CloseCalled);
            }
            return true;
        }

        /// <summary>
        /// Edits the item's name in a box over it. Renaming gives the name to start with (or
        /// cancels); Renamed gets the new name and cancels to keep the old one.
        /// </summary>
        public void RenameItem(QMenuItem item) {
            if(!Items.Contains(item)) {
                return;
            }
            var args = new QCancelEventArgs(item, item.Text);
            Renaming?.Invoke(this, args);
            if(args.Cancel) {
                return;
            }
            var box = new TextBox { Text = args.DisplayName, Bounds = item.Bounds, Font = Font };
            bool fDone = false;
            Action<bool> finish = fCommit => {
                if(fDone) {
                    return;
                }
                fDone = true;
                string name = box.Text;
                Controls.Remove(box);
                box.Dispose();
                if(fCommit && name.Length > 0 && name != args.DisplayName) {
                    string old = item.Text;
                    args.DisplayName = name;
                    args.Cancel = false;
                    Renamed?.Invoke(this, args);
                    if(args.Cancel) {
                        item.Text = old;
                    }
                }
            };
            box.KeyDown += (s, e) => {
                if(e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape) {
                    e.Handled = e.SuppressKeyPress = true;
                    finish(e.KeyCode == Keys.Enter);
                }
            };
            box.LostFocus += (s, e) => finish(true);
            Controls.Add(box);
            box.SelectAll();
            box.Focus();
        }

        /// <summary>
        /// Shows the item's tip (its ToolTipText) beside it; null hides the tip.
        /// </summary>
        public void UpdateToolTipEx(ToolStripItem item) {
            if(toolTip == null) {
                toolTip = new ToolTip();
            }
            if(item == null || string.IsNullOrEmpty(item.ToolTipText)) {
                toolTip.Hide(this);
                return;
            }
            toolTip.Show(item.ToolTipText, this, item.Bounds.Right, item.Bounds.Top);
        }

        #region Mouse

        private QMenuMouseEventArgs MakeArgs(MouseEventArgs e) {
            return new QMenuMouseEventArgs(e.Button, e.Location, GetItemAt(e.Location) as QMenuItem);
        }

        protected override void OnMouseWheel(MouseEventArgs e) {
            base.OnMouseWheel(e);
            MenuScroll?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            MenuMouseDown?.Invoke(this, MakeArgs(e));
            ToolStripItem item = GetItemAt(e.Location);
            if(e.Button == MouseButtons.Left && ReorderEnabled && item != null && !ProhibitedKey.Contains(KeyOf(item))) {
                itemReordering = item;
                fReordered = false;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs mea) {
            if(SuppressMouseMoveOnce) {
                SuppressMouseMoveOnce = false;
            }
            else {
                MenuMouseMove?.Invoke(this, MakeArgs(mea));
            }
            if(DragStarted && mea.Button != MouseButtons.None) {
                MenuDragMove?.Invoke(this, mea);
            }
            if(itemReordering != null && mea.Button == MouseButtons.Left) {
                ToolStripItem target = GetItemAt(mea.Location);
                if(target != null && target != itemReordering && KeyOf(target) == KeyOf(itemReordering)) {
                    SuspendLayout();
                    Items.Insert(Items.IndexOf(target), itemReordering);
                    ResumeLayout();
                    fReordered = true;
                }
            }
            base.OnMouseMove(mea);
        }

        /// <summary>
        /// A right or middle click on an item goes to its handlers, not to the item. After a
        /// reorder or a drag the click is dropped.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e) {
            MenuMouseUp?.Invoke(this, MakeArgs(e));
            if(fSuppressMouseUp) {
                fSuppressMouseUp = false;
                return;
            }
            if(DragStarted) {
                MenuMouseUpBeforeDragStart?.Invoke(this, EventArgs.Empty);
            }
            ToolStripItem item = GetItemAt(e.Location);
            bool fDragRan = SuppressStartIndex != -1 && !DragStarted;
            SuppressStartIndex = -1;
            DragStarted = false;
            DragSourceItem = null;
            if(itemReordering != null && fReordered) {
                ToolStripItem reordered = itemReordering;
                itemReordering = null;
                ReorderFinished?.Invoke(this, new ToolStripItemClickedEventArgs(reordered));
                return;
            }
            itemReordering = null;
            if(fDragRan) {
                return;
            }
            if(item != null && (e.Button == MouseButtons.Right || e.Button == MouseButtons.Middle)) {
                var args = new ItemRightClickedEventArgs(item, false, e.Location, messageHandler, Handle);
                ContextMenuVisible = e.Button == MouseButtons.Right;
                try {
                    (e.Button == MouseButtons.Right ? ItemRightClicked : ItemMiddleClicked)?.Invoke(this, args);
                }
                finally {
                    ContextMenuVisible = false;
                }
                if(args.PostProcess == RightClickedPostProcess.CloseAll) {
                    ForceClose();
                }
                else if(args.PostProcess == RightClickedPostProcess.Close) {
                    Close(ToolStripDropDownCloseReason.CloseCalled);
                }
                return;
            }
            base.OnMouseUp(e);
        }

        private QDragEventArgs MakeDragArgs(DragEventArgs e) {
            ToolStripItem item = GetItemAt(PointToClient(new Point(e.X, e.Y)));
            DragDropEffects effect = (e.AllowedEffect & DragDropEffects.Link) != 0 ? DragDropEffects.Link : e.AllowedEffect & DragDropEffects.Copy;
            return new QDragEventArgs(e.Data as System.Runtime.InteropServices.ComTypes.IDataObject, e.KeyState, e.X, e.Y, e.AllowedEffect, effect) {
                Index = item == null ? Items.Count : Items.IndexOf(item)
            };
        }

        protected override void OnDragOver(DragEventArgs drgevent) {
            base.OnDragOver(drgevent);
            if(dropToMenu != null) {
                QDragEventArgs args = MakeDragArgs(drgevent);
                QueryDropDescription?.Invoke(this, args);
                drgevent.Effect = args.Effect;
            }
        }

        protected override void OnDragDrop(DragEventArgs drgevent) {
            base.OnDragDrop(drgevent);
            if(dropToMenu != null) {
                dropToMenu(this, MakeDragArgs(drgevent));
            }
        }

        /// <summary>
        /// The base class may make the window before this class's constructor has run, hence the
        /// test for the handler.
        /// </summary>
        protected override void WndProc(ref Message m) {
            if(messageHandler != null && messageHandler.Handle(ref m)) {
                return;
            }
            base.WndProc(ref m);
        }

        #endregion

        #region Incremental selection

        /// <summary>
        /// A typed character goes to the incremental selector before the menu takes it as a
        /// mnemonic.
        /// </summary>
        protected override bool ProcessDialogChar(char charCode) {
            if(IncrementalSelector != null && !char.IsControl(charCode) && IncrementalSelector.Select(this, charCode, false)) {
                return true;
            }
            return base.ProcessDialogChar(charCode);
        }

        int IIncrementalSelectionCollection.Count {
            get { return Items.Count; }
        }

        IIncrementalSelectionItem IIncrementalSelectionCollection.Item(int index) {
            return new SelectionItem(Items[index]);
        }

        int IIncrementalSelectionCollection.FocusedItem {
            get {
                ToolStripItem item = GetSelectedItem();
                return item == null ? -1 : Items.IndexOf(item);
            }
        }

        void IIncrementalSelectionCollection.ClearSelection() {
        }

        private sealed class SelectionItem : IIncrementalSelectionItem {
            private readonly ToolStripItem item;

            public SelectionItem(ToolStripItem item) {
                this.item = item;
            }

            public string Text {
                get { return item.Text; }
            }

            public void Select(IncrementalSelectionModes modes = IncrementalSelectionModes.Normal) {
                item.Select();
            }
        }

        #endregion

        protected override void Dispose(bool disposing) {
            if(disposing && toolTip != null) {
                toolTip.Dispose();
                toolTip = null;
            }
            base.Dispose(disposing);
        }
    }
}
