/*
 * Builds a chain of shell items from a folder's ID list up to the desktop and draws them as
 * clickable nodes. It turns mouse and key input into events: Navigating, NodeClick, MenuOpening,
 * MenuClosing and IconDragStart, whose handlers do the actual navigation and menus. The nodes
 * list, the rectangle arrays nodeRects and arrowRects that run parallel to it, firstVisible,
 * focusedNode and menuNode are shared by layout, painting and hit testing. LayoutNodes must run
 * after the nodes change, because painting and HitTest index the rectangle arrays by node index.
 * While the path text box is shown, the nodes are neither drawn nor hit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The extra views' address bar: the folder's icon, a menu arrow for the root, one button per
    /// folder from the root down to the current one each followed by a menu arrow, and a refresh
    /// (stop while searching) button. A click on the free space edits the path as text. Nodes
    /// that don't fit are dropped from the left. The node ID lists stay owned by the bar.
    /// </summary>
    internal sealed class BreadcrumbsAddressBar : Control {
        /// <summary>
        /// HitTest gives a node index with Node and Arrow, and -1 with every other part.
        /// </summary>
        private enum Part { None, Icon, RootArrow, Node, Arrow, Button, Space }

        private readonly bool fWindows7;
        private readonly List<ShellItem> nodes = new List<ShellItem>();
        private readonly TextBox textBox;
        /// <summary>
        /// Rebuilt by LayoutNodes with one entry per node; entries below firstVisible stay empty
        /// rectangles.
        /// </summary>
        private Rectangle[] nodeRects = new Rectangle[0], arrowRects = new Rectangle[0];
        private Rectangle rctIcon, rctRootArrow, rctButton;
        private string imageKey;
        /// <summary>
        /// menuNode is -2 when no menu is open, -1 for the root menu, otherwise the index of the
        /// node whose menu is open; focusedNode is -1 while there are no nodes.
        /// </summary>
        private int firstVisible, focusedNode = -1, menuNode = -2;
        /// <summary>
        /// The part under the mouse and its index; a repaint happens only when either changes.
        /// </summary>
        private Part hotPart;
        private int hotIndex;
        private Point pntMouseDown;
        /// <summary>
        /// Set by a left press on the icon and cleared on release or once a drag has started.
        /// </summary>
        private bool fIconDown;
        private bool searching;

        public event EventHandler<BreadcrumbsEventArgs> Navigating;
        public event EventHandler<BreadcrumbsEventArgs> NodeClick;
        public event EventHandler<BreadcrumbsEventArgs> MenuOpening;
        public event EventHandler MenuClosing;
        public event EventHandler<BreadcrumbsEventArgs> IconDragStart;

        public BreadcrumbsAddressBar(bool fWindows7) {
            this.fWindows7 = fWindows7;
            // Everything is drawn in OnPaint; Selectable lets the bar take focus for the arrow
            // keys and Enter.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            // Hidden until editing starts; it has no border so it sits inside the bar's own frame.
            textBox = new TextBox { BorderStyle = BorderStyle.None, Visible = false };
            textBox.KeyDown += textBox_KeyDown;
            // Leaving the text box ends editing without navigating.
            textBox.LostFocus += (sender, e) => EndEdit();
            Controls.Add(textBox);
            RefreshThemeColors();
        }

        public ImageList ImageList { get; set; }

        public bool Initialized { get; private set; }

        /// <summary>
        /// While the view shows search results the button stops the search instead of refreshing.
        /// </summary>
        public bool Searching {
            get { return searching; }
            set {
                searching = value;
                Invalidate();
            }
        }

        public bool TextboxFocused {
            get { return textBox.Visible && textBox.Focused; }
        }

        /// <summary>
        /// Shows the folder of the ID list: one node per folder from the desktop down to it.
        /// </summary>
        public void Initialize(byte[] idl, string imageKey) {
            Clear();
            // Walks from the folder up through its parents, inserting each at the front so index 0
            // is the topmost ancestor and the last index is the folder; stops after the desktop or
            // at the first unavailable item.
            for(ShellItem si = new ShellItem(idl); si.Available; si = si.Parent) {
                nodes.Insert(0, si);
                if(si.IsDesktop) {
                    break;
                }
            }
            this.imageKey = imageKey;
            // An ID list that yields no available item leaves the bar empty and not initialized.
            Initialized = nodes.Count > 0;
            focusedNode = nodes.Count - 1;
            LayoutNodes();
            Invalidate();
        }

        public void Clear() {
            // An open menu is closed, raising MenuClosing, before the nodes it refers to are
            // disposed.
            if(menuNode != -2) {
                CloseMenu();
            }
            EndEdit();
            // The bar owns its node items, so they are disposed before the list is emptied.
            nodes.ForEach(si => si.Dispose());
            nodes.Clear();
            Initialized = false;
            focusedNode = -1;
            // The layout is redone so the rectangle arrays shrink to match the empty list.
            LayoutNodes();
            Invalidate();
        }

        public void RefreshThemeColors() {
            ForeColor = textBox.ForeColor = QEnvironment.InNightMode ? ShellColors.Text : SystemColors.WindowText;
            BackColor = textBox.BackColor = QEnvironment.InNightMode ? ShellColors.Default : SystemColors.Window;
            Invalidate();
        }

        /// <summary>
        /// Focus comes in by Tab or F6: the bar takes it on the current folder's node.
        /// </summary>
        public void OnUIActivateIO() {
            focusedNode = nodes.Count - 1;
            Focus();
            Invalidate();
        }

        public void FocusTextBox() {
            ShellItem last = nodes.Count > 0 ? nodes[nodes.Count - 1] : null;
            // The current folder's file-system path, or its display name for the desktop or a
            // folder without a path; empty when there are no nodes.
            textBox.Text = last == null ? string.Empty : (last.HasPath && !last.IsDesktop ? last.Path : last.DisplayName);
            int x = rctIcon.Right + 2;
            // The box spans from just right of the icon to just left of the button, centred
            // vertically, and is never narrower than 1.
            textBox.SetBounds(x, (Height - textBox.PreferredHeight) / 2, Math.Max(rctButton.Left - x - 2, 1), textBox.PreferredHeight);
            textBox.Visible = true;
            textBox.SelectAll();
            textBox.Focus();
            Invalidate();
        }

        /// <summary>
        /// Left and Right move between the nodes, Down opens the focused node's menu, Up closes it.
        /// </summary>
        public void NotifyArrowKey(Keys key) {
            if(nodes.Count == 0) {
                return;
            }
            switch(key) {
                case Keys.Left:
                    // Left stops at the first shown node so focus never lands on a hidden one;
                    // Right stops at the last node.
                    focusedNode = Math.Max(firstVisible, focusedNode - 1);
                    break;
                case Keys.Right:
                    focusedNode = Math.Min(nodes.Count - 1, focusedNode + 1);
                    break;
                case Keys.Down:
                    // Math.Max keeps the index on a shown node even when focusedNode is -1 or lies
                    // left of the shown ones.
                    OpenMenu(Math.Max(focusedNode, firstVisible));
                    break;
                case Keys.Up:
                    if(menuNode != -2) {
                        CloseMenu();
                    }
                    break;
            }
            Invalidate();
        }

        /// <summary>
        /// The node menu was closed with the keyboard: focus stays on its node.
        /// </summary>
        public void NotifyEscPress() {
            // Only a node menu moves the focus; the root menu (-1) leaves it where it was.
            if(menuNode >= 0) {
                focusedNode = menuNode;
            }
            menuNode = -2;
            Focus();
            Invalidate();
        }

        protected override bool IsInputKey(Keys keyData) {
            // Enter counts as an input key so that OnKeyDown receives it.
            return keyData == Keys.Enter || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            if(e.KeyCode == Keys.Enter && focusedNode >= 0 && focusedNode < nodes.Count) {
                Navigating?.Invoke(this, new BreadcrumbsEventArgs(BreadcrumbsEvent.Navigation, nodes[focusedNode].PIDL));
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            LayoutNodes();
        }

        protected override void OnFontChanged(EventArgs e) {
            base.OnFontChanged(e);
            LayoutNodes();
        }

        protected override void OnGotFocus(EventArgs e) {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e) {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            pntMouseDown = e.Location;
            // The index from HitTest is not needed; only a press on the icon matters.
            fIconDown = e.Button == MouseButtons.Left && HitTest(e.Location, out _) == Part.Icon;
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            // A drag starts once the mouse moves more than half the system drag size in either
            // direction; the flag is cleared so a press starts one drag at most, and the current
            // folder's ID list is passed.
            if(fIconDown && nodes.Count > 0 && (Math.Abs(e.X - pntMouseDown.X) > SystemInformation.DragSize.Width / 2 || Math.Abs(e.Y - pntMouseDown.Y) > SystemInformation.DragSize.Height / 2)) {
                fIconDown = false;
                IconDragStart?.Invoke(this, new BreadcrumbsEventArgs(BreadcrumbsEvent.DragStart, nodes[nodes.Count - 1].PIDL));
                return;
            }
            Part part = HitTest(e.Location, out int index);
            if(part != hotPart || index != hotIndex) {
                hotPart = part;
                hotIndex = index;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            hotPart = Part.None;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            fIconDown = false;
            Part part = HitTest(e.Location, out int index);
            // The left button acts on any part and the middle button only on a node; node clicks
            // report the button and whether the node is the current folder.
            if(e.Button == MouseButtons.Left || (e.Button == MouseButtons.Middle && part == Part.Node)) {
                switch(part) {
                    case Part.Node:
                        focusedNode = index;
                        NodeClick?.Invoke(this, new BreadcrumbsEventArgs(BreadcrumbsEvent.NodeClick, nodes[index].PIDL) { Button = e.Button, IsLastNode = index == nodes.Count - 1 });
                        break;
                    case Part.Arrow:
                    case Part.RootArrow:
                        // For the root arrow HitTest gives -1, the same value menuNode uses for
                        // the root menu, so a second click on an open menu's arrow closes it.
                        if(menuNode == index) {
                            CloseMenu();
                        }
                        else {
                            OpenMenu(index);
                        }
                        break;
                    case Part.Button:
                        // No ID list is passed; the event kind alone says whether to stop the
                        // search or refresh.
                        Navigating?.Invoke(this, new BreadcrumbsEventArgs(searching ? BreadcrumbsEvent.Stop : BreadcrumbsEvent.Refresh, IntPtr.Zero));
                        break;
                    case Part.Space:
                        FocusTextBox();
                        break;
                }
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            Graphics g = e.Graphics;
            Color hot = ShellColors.ViewSelection;
            // A sunken 3D border in Windows 7 style, otherwise a flat 1-pixel frame in the shell
            // border colour.
            if(fWindows7) {
                ControlPaint.DrawBorder3D(g, ClientRectangle, Border3DStyle.SunkenOuter);
            }
            else {
                using(Pen pen = new Pen(ShellColors.Border)) {
                    g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }
            // The icon is drawn only when the image list has the key, centred in its rectangle and
            // in the bar's height.
            if(ImageList != null && imageKey != null && ImageList.Images.ContainsKey(imageKey)) {
                Size size = ImageList.ImageSize;
                ImageList.Draw(g, rctIcon.X + (rctIcon.Width - size.Width) / 2, (Height - size.Height) / 2, ImageList.Images.IndexOfKey(imageKey));
            }
            // While editing, the text box covers the node area, so neither the nodes nor the
            // arrows are drawn.
            if(!textBox.Visible) {
                if(nodes.Count > 0) {
                    DrawArrow(g, rctRootArrow, menuNode == -1, hotPart == Part.RootArrow, hot);
                }
                for(int i = firstVisible; i < nodes.Count; i++) {
                    // A node and its arrow are highlighted together when the mouse is over either
                    // one.
                    if((hotPart == Part.Node || hotPart == Part.Arrow) && hotIndex == i) {
                        using(SolidBrush brush = new SolidBrush(hot)) {
                            g.FillRectangle(brush, Rectangle.Union(nodeRects[i], arrowRects[i]));
                        }
                    }
                    TextRenderer.DrawText(g, nodes[i].DisplayName, Font, nodeRects[i], ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
                    if(Focused && i == focusedNode) {
                        ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(nodeRects[i], -1, -2), ForeColor, BackColor);
                    }
                    // fHot is false here because the hover highlight above already covers the
                    // arrow; only an open menu adds a fill.
                    DrawArrow(g, arrowRects[i], menuNode == i, false, hot);
                }
            }
            if(hotPart == Part.Button) {
                using(SolidBrush brush = new SolidBrush(hot)) {
                    g.FillRectangle(brush, rctButton);
                }
            }
            using(Pen pen = new Pen(ForeColor, 1.5f)) {
                // The glyph is inset by a third of the button on each side; a 24-pixel button
                // gives an 8-pixel square.
                Rectangle r = Rectangle.Inflate(rctButton, -rctButton.Width / 3, -rctButton.Height / 3);
                if(searching) {
                    g.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                    g.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Top);
                }
                else if(r.Width > 0 && r.Height > 0) {
                    // A 300-degree arc starting at -60 degrees leaves a gap at the top right, and
                    // a short vertical stroke there marks the arrowhead; this is skipped when the
                    // inset has no area.
                    g.DrawArc(pen, r, -60, 300);
                    g.DrawLine(pen, r.Right - 1, r.Top + r.Height / 4, r.Right - 1, r.Top - 1);
                }
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// A small triangle pointing right, or down while its menu is open.
        /// </summary>
        private void DrawArrow(Graphics g, Rectangle rct, bool fOpen, bool fHot, Color hot) {
            if(fHot || fOpen) {
                using(SolidBrush brush = new SolidBrush(hot)) {
                    g.FillRectangle(brush, rct);
                }
            }
            // s is a quarter of the width, at least 2; a 12-pixel arrow rectangle gives s = 3.
            int cx = rct.X + rct.Width / 2, cy = rct.Y + rct.Height / 2, s = Math.Max(rct.Width / 4, 2);
            // An open menu's triangle points down; otherwise it points right.
            Point[] points = fOpen
                ? new[] { new Point(cx - s, cy - s / 2), new Point(cx + s, cy - s / 2), new Point(cx, cy + s / 2 + 1) }
                : new[] { new Point(cx - s / 2, cy - s), new Point(cx - s / 2, cy + s), new Point(cx + s / 2 + 1, cy) };
            using(SolidBrush brush = new SolidBrush(ForeColor)) {
                g.FillPolygon(brush, points);
            }
        }

        /// <summary>
        /// Places the parts; the nodes are measured from the current folder back to the desktop
        /// until the room between the root arrow and the button is used up.
        /// </summary>
        private void LayoutNodes() {
            // Arrows are half the bar's height and at least 9 wide; a 24-pixel bar gives 12.
            int h = Height, arrowWidth = Math.Max(h / 2, 9);
            rctIcon = new Rectangle(2, 0, h, h);
            rctRootArrow = new Rectangle(rctIcon.Right, 0, arrowWidth, h);
            // The button is a square at the right edge, one pixel in from the frame.
            rctButton = new Rectangle(Width - h - 1, 0, h, h);
            nodeRects = new Rectangle[nodes.Count];
            arrowRects = new Rectangle[nodes.Count];
            int room = rctButton.Left - rctRootArrow.Right;
            int[] widths = new int[nodes.Count];
            // The desktop shows as a node only when it is the folder itself.
            firstVisible = nodes.Count > 1 && nodes[0].IsDesktop ? 1 : 0;
            // Each width is the text plus 8 pixels of padding plus an arrow. With room 300 and
            // widths 120, 100, 150 for nodes 2, 1, 0, room goes 180, 80, -70, so firstVisible
            // becomes 1. The last node is always kept even when it alone is too wide.
            for(int i = nodes.Count - 1; i >= 0; i--) {
                widths[i] = TextRenderer.MeasureText(nodes[i].DisplayName ?? string.Empty, Font).Width + 8 + arrowWidth;
                room -= widths[i];
                if(room < 0 && i < nodes.Count - 1) {
                    firstVisible = i + 1;
                    break;
                }
            }
            int x = rctRootArrow.Right;
            for(int i = firstVisible; i < nodes.Count; i++) {
                // A width is cut to the space left before the button, and the text rectangle is
                // that width less the arrow, never below zero.
                int w = Math.Min(widths[i], rctButton.Left - x);
                nodeRects[i] = new Rectangle(x, 0, Math.Max(w - arrowWidth, 0), h);
                arrowRects[i] = new Rectangle(nodeRects[i].Right, 0, arrowWidth, h);
                x += w;
            }
        }

        private Part HitTest(Point pt, out int index) {
            index = -1;
            if(rctIcon.Contains(pt)) {
                return Part.Icon;
            }
            if(rctButton.Contains(pt)) {
                return Part.Button;
            }
            // While editing, only the icon and the button respond.
            if(textBox.Visible) {
                return Part.None;
            }
            if(nodes.Count > 0 && rctRootArrow.Contains(pt)) {
                return Part.RootArrow;
            }
            for(int i = firstVisible; i < nodes.Count; i++) {
                // The index is set before the tests so Node and Arrow carry it.
                index = i;
                if(nodeRects[i].Contains(pt)) {
                    return Part.Node;
                }
                if(arrowRects[i].Contains(pt)) {
                    return Part.Arrow;
                }
            }
            // Reset because the loop leaves the last node's index behind.
            index = -1;
            return Part.Space;
        }

        /// <summary>
        /// Asks for the sub-folder menu of a node (index -1: the root's) below its arrow, with the
        /// next node as the child to mark.
        /// </summary>
        private void OpenMenu(int index) {
            if(nodes.Count == 0) {
                return;
            }
            menuNode = index;
            // The menu is placed at the arrow's left edge, just below the bar, in screen
            // coordinates.
            Rectangle rct = index < 0 ? rctRootArrow : arrowRects[index];
            Point pnt = PointToScreen(new Point(rct.Left, Height));
            if(index < 0) {
                // The root menu is built from the topmost node's ID list, with no child to mark.
                MenuOpening?.Invoke(this, new BreadcrumbsEventArgs(BreadcrumbsEvent.RootMenu, nodes[0].PIDL, IntPtr.Zero, pnt));
            }
            else {
                // The last node has no next node, so no child is marked.
                IntPtr pidlChild = index + 1 < nodes.Count ? nodes[index + 1].PIDL : IntPtr.Zero;
                MenuOpening?.Invoke(this, new BreadcrumbsEventArgs(BreadcrumbsEvent.Menu, nodes[index].PIDL, pidlChild, pnt));
            }
            Invalidate();
        }

        private void CloseMenu() {
            menuNode = -2;
            MenuClosing?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        private void EndEdit() {
            // Hides the box without navigating; the repaint happens only if it was shown.
            if(textBox.Visible) {
                textBox.Visible = false;
                Invalidate();
            }
        }

        /// <summary>
        /// Enter goes to the typed path (environment variables and file URLs resolved), Escape
        /// goes back to the nodes.
        /// </summary>
        private void textBox_KeyDown(object sender, KeyEventArgs e) {
            if(e.KeyCode == Keys.Enter) {
                // Editing ends before the event; the Navigation event carries the path and no ID
                // list.
                string path = BreadcrumbsHelper.MakeBrowsablePath(textBox.Text.Trim());
                EndEdit();
                Navigating?.Invoke(this, new BreadcrumbsEventArgs(BreadcrumbsEvent.Navigation, IntPtr.Zero, path));
                // SuppressKeyPress keeps the text box from also getting a KeyPress for the key.
                e.Handled = e.SuppressKeyPress = true;
            }
            else if(e.KeyCode == Keys.Escape) {
                EndEdit();
                // Focus goes back to the bar so the arrow keys work on the nodes again.
                Focus();
                e.Handled = e.SuppressKeyPress = true;
            }
        }

        protected override void Dispose(bool disposing) {
            if(disposing) {
                // The bar owns its node items, so they are disposed with it.
                nodes.ForEach(si => si.Dispose());
                nodes.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
