/*
 * Provides the helper controls and item types that an options dialog builds its pages from. These
 * are a button that picks and shows a color, a list view that draws its own rows and manages
 * collapsible groups through native list-view group messages, a table panel with striped rows,
 * tree and list items that carry extra state, and a sortable search-result record. A
 * CollapsibleListViewGroup does not store its collapsed state; it reads and writes it through the
 * CollapsibleListView that owns it, using the native group ID. TreeNodeEx waits to resolve its
 * icons until NotifyPaint is first called, and swaps to a composed lock icon through Locked.
 * Static image strips and ordered index tables for the key-shortcut groups are set up when the
 * type is first used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using PritaNix.Interop;

namespace PritaNix
{
    internal sealed partial class OptionDialog : DpiAwareForm
    {
        #region Private Class
        /// <summary>
        /// マウスによるRGB選択可能なボタンです。
        /// </summary>
        [DefaultEvent("ColorChanged")]
        private sealed class ColorChooseButton : Button, IDpiAwareObject
        {
            /// <summary>
            /// Button that shows the current color as a square swatch image to the left of its text
            /// and opens a color dialog when clicked. The color field is changed only through the
            /// Color setter, so the swatch is rebuilt on every change.
            /// </summary>
            private Color color;
            /// <summary>
            /// The swatch bitmap is owned by this button. It is replaced in UpdateImage and
            /// released in Dispose.
            /// </summary>
            private Bitmap bmp;

            /// <summary>
            /// Raised only from OnClick, after the user confirms the dialog and the ARGB value has
            /// really changed. Setting Color from code never raises it.
            /// </summary>
            public event EventHandler ColorChanged;

            public ColorChooseButton()
            {
                // These three settings keep the swatch at the left edge, with the text centered in
                // the space left over.
                ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                TextImageRelation = TextImageRelation.ImageBeforeText;
            }

            protected override void Dispose(bool disposing)
            {
                // Image is cleared before the bitmap is disposed, so the base button never keeps a
                // reference to a disposed bitmap while it tears down.
                if(bmp != null)
                {
                    Image = null;
                    bmp.Dispose();
                    bmp = null;
                }
                base.Dispose(disposing);
            }

            protected override void OnClick(EventArgs e)
            {
                // The dialog opens with the current color preselected and is disposed when the
                // block ends, whether or not the user confirms.
                using(ColorDialogEx dlg = new ColorDialogEx(Color))
                {
                    // The old color is captured before the dialog can change anything, so the
                    // comparison below can tell whether the pick differs.
                    var preColor = Color;
                    if(DialogResult.OK == dlg.ShowDialog())
                    {

                        Color = dlg.Color;
                        if(ColorChanged != null)
                        {
                            // Comparing ToArgb ignores color names. Picking Color.FromArgb(255, 0,
                            // 0) over Color.Red changes the stored value, because the setter's !=
                            // sees the named and unnamed colors as different. No event is raised,
                            // because both give the same ARGB.
                            if(preColor.ToArgb() != this.Color.ToArgb())
                            {
                                ColorChanged(this, EventArgs.Empty);
                            }
                        }
                    }
                }
                // The base OnClick runs after the dialog closes, so Click handlers already see the
                // new Color.
                base.OnClick(e);
            }

            [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public Color Color
            {
                get
                {
                    return color;
                }
                set
                {
                    // Only a value that differs rebuilds the bitmap. Assigning the same Color
                    // again costs nothing.
                    if(color != value)
                    {
                        color = value;
                        UpdateImage();
                    }
                }
            }

            private void UpdateImage()
            {
                // The new bitmap is assigned to Image before the old one is disposed, so the
                // button is never left showing a disposed image.
                var bmpOld = bmp;
                Image = bmp = CreateBitmap();
                if(bmpOld != null)
                {
                    bmpOld.Dispose();
                }
            }

            // Hides ImageAlign
            [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public new System.Drawing.ContentAlignment ImageAlign
            {
                // This only passes through to the base. The attributes hide it from the designer
                // and keep it out of serialized code, so the value set in the constructor is not
                // overwritten.
                get
                {
                    return base.ImageAlign;
                }
                set
                {
                    base.ImageAlign = value;
                }
            }

            // Hides TextImageRelation
            [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public new TextImageRelation TextImageRelation
            {
                // This passes through like ImageAlign and is hidden from the designer for the same
                // reason.
                get
                {
                    return base.TextImageRelation;
                }
                set
                {
                    base.TextImageRelation = value;
                }
            }

            /// <summary>
            /// Stores a DPI value for the IDpiAwareObject contract. Nothing in this class reads it;
            /// the swatch size comes from WindowScaling.
            /// </summary>
            public int Dpi
            {
                get;
                set;
            }

            private Bitmap CreateBitmap()
            {
                // The swatch is a square whose side is the small-icon width at the current
                // WindowScaling, so it grows with the scale factor.
                int width = Graphic.GetSmallIconSize(WindowScaling).Width, height = width;
                var result = new Bitmap(width, height);
                using(Graphics gr = Graphics.FromImage(result))
                using(var pen = new Pen(ForeColor))
                using(var brush = new SolidBrush(Color))
                {
                    gr.FillRectangle(brush, new Rectangle(0, 0, width, height));
                    // The outline uses width - 1 and height - 1 because DrawRectangle also covers
                    // the right and bottom edge pixels. For a 16-pixel swatch the border runs from
                    // 0 to 15 and stays inside the bitmap.
                    gr.DrawRectangle(pen, new Rectangle(0, 0, width - 1, height - 1));
                }
                return result;
            }

            public void NotifyDpiChanged(int oldDpi, int newDpi)
            {
                // Rebuilds the swatch so its size follows the new scaling. The old bitmap is
                // disposed by UpdateImage.
                UpdateImage();
            }
        }

        /// <summary>
        /// List view that draws its own column headers and rows, with a night-mode palette,
        /// optional check boxes and a box-selection style. It also adds native collapsible groups
        /// with header images, which WinForms ListViewGroup does not offer. It keeps its own list
        /// of wrapper groups, and it subclasses the header window to paint the empty strip to the
        /// right of the last column.
        /// </summary>
        private sealed class CollapsibleListView : ListView
        {
            #region Private Class
            /// <summary>
            /// Wraps a ListViewGroup and adds collapsibility and a header image key. The collapsed
            /// state is not cached here; it is always read from or sent to the owning list view.
            /// </summary>
            public sealed class CollapsibleListViewGroup
            {
                private ListViewGroup lvg;
                private string strImageKey;
                /// <summary>
                /// A value of -1 means the native group ID has not been looked up yet. The first
                /// read of ID fills it in.
                /// </summary>
                private int id = -1;

                public CollapsibleListViewGroup(string key, string headerText, bool fCollapsible, string imageKey)
                {
                    lvg = new ListViewGroup(key, headerText);
                    Collapsible = fCollapsible;
                    // The constructor writes the field directly, so a null imageKey given here
                    // stays null. The ImageKey setter turns null into an empty string.
                    // UpdateGroupEx treats both the same through IsNullOrEmpty.
                    strImageKey = imageKey;
                }

                public ListViewGroup ListViewGroup
                {
                    get
                    {
                        return lvg;
                    }
                }

                public int ID
                {
                    get
                    {
                        if(id == -1)
                        {
                            // The native group ID is read by reflection from the WinForms group
                            // and then cached. The LVM group messages address the group by this
                            // ID.
                            id = ReflectionUtil.ListViewGroupID(lvg);
                        }
                        return id;
                    }
                }

                public string ImageKey
                {
                    get { return strImageKey; }
                    set
                    {
                        // A null key is stored as an empty string, so readers of ImageKey never
                        // get null after the setter has run.
                        if(value == null)
                        {
                            strImageKey = string.Empty;
                            return;
                        }
                        strImageKey = value;
                    }
                }

                public bool Collapsible { get; set; }

                public bool Collapsed
                {
                    get
                    {
                        var clv = lvg.ListView as CollapsibleListView;
                        // A group that is not in a CollapsibleListView, or not in any list,
                        // reports false instead of throwing.
                        return (clv == null) ? false : clv.isGroupCollapsed(this);
                    }
                    set
                    {
                        var clv = lvg.ListView as CollapsibleListView;
                        if(clv != null)
                        {
                            // Only the Collapsed flag is sent, so the collapsible state and image
                            // stay as they are. The fCollapsible argument is ignored for this flag
                            // set. Setting the value while the group is detached does nothing.
                            clv.UpdateGroupEx(this, UpdateGroupFlags.Collapsed, false, value);
                        }
                    }
                }

            }

            /// <summary>
            /// Chooses which parts of the native group info UpdateGroupEx writes. The flags can be
            /// combined, and All sends every part at once.
            /// </summary>
            [Flags]
            private enum UpdateGroupFlags
            {
                Collapsible = 0x01,
                Collapsed = 0x02,
                ImageIndex = 0x04,
                All = Collapsible | Collapsed | ImageIndex
            }
            #endregion

            /// <summary>
            /// WM_SYSCHAR is swallowed in WndProc. WM_LBUTTONUP gets extra default processing
            /// there.
            /// </summary>
            private const int WM_SYSCHAR = 0x0106;
            private const int WM_LBUTTONUP = 0x0202;

            /// <summary>
            /// Filled only by InsertGroup. Groups added straight to Groups are not tracked, so
            /// CollapseAll and Expand never reach them.
            /// </summary>
            private List<CollapsibleListViewGroup> lstGroups = new List<CollapsibleListViewGroup>();
            private ImageList imageListGroup;
            /// <summary>
            /// Subclass on the native header control. It is created once in OnHandleCreated and
            /// released in Dispose.
            /// </summary>
            private WindowSubclass headerWindowSubclass;

            public CollapsibleListView()
            {
                // Double buffering reduces flicker from the owner-drawn rows.
                DoubleBuffered = true;
            }

            protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
            {
                // These draw handlers run only when OwnerDraw is set. In night mode the header
                // gets the shell's light background and text color, and in any other mode the
                // system draws it.
                if(QEnvironment.InNightMode)
                {
                    using(var brush = new SolidBrush(ShellColors.Light))
                    {
                        e.Graphics.FillRectangle(brush, e.Bounds);
                        TextRenderer.DrawText(e.Graphics, e.Header.Text, Font, e.Bounds, ShellColors.Text,
                            TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
                    }
                }
                else
                {
                    e.DrawDefault = true;
                }
            }

            protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
            {
                #region background color
                using(var backBrush = new SolidBrush(e.Item.BackColor))
                {
                    // In box-selection mode the selection is shown as a dashed frame and a
                    // triangle marker instead of the highlight fill, so the item's own BackColor
                    // stays visible.
                    if(BoxSelection)
                    {
                        e.Graphics.FillRectangle(backBrush, e.Bounds);
                        if(e.Item.Selected)
                        {
                            // The frame uses the inverted back color so it contrasts with the
                            // fill. It starts 21 pixels in, leaving the strip where the triangle
                            // marker is drawn, and its width and height take off one pixel so the
                            // right and bottom lines stay inside the item.
                            using(var focusPen = new Pen(Graphic.InvertColor(e.Item.BackColor)))
                            {
                                focusPen.DashStyle = DashStyle.Dash;
                                e.Graphics.DrawRectangle(focusPen, new Rectangle(
                                    e.Item.Bounds.X + 21,
                                    e.Item.Bounds.Y,
                                    e.Item.Bounds.Width - 1 - 21,
                                    e.Item.Bounds.Height - 1));
                            }
                        }
                    }
                    else
                    {
                        // In normal mode a selected row is filled with the system highlight brush.
                        e.Graphics.FillRectangle(e.Item.Selected ? SystemBrushes.Highlight : backBrush, e.Bounds);
                    }
                }
                #endregion

                #region draw text
                Color textColor;

                if(BoxSelection)
                {
                    textColor = e.Item.ForeColor;
                }
                else
                {
                    // Text color in normal mode: selected rows use HighlightText. With check
                    // boxes, unchecked rows are greyed (the shell disabled color in night mode)
                    // and checked rows use normal text. Without check boxes, the item's own
                    // ForeColor is used.
                    textColor = e.Item.Selected ? SystemColors.HighlightText :
                        CheckBoxes ? (e.Item.Checked ? (QEnvironment.InNightMode ? ShellColors.Text : SystemColors.WindowText) : (QEnvironment.InNightMode ? ShellColors.Disabled : SystemColors.GrayText)) :
                        e.Item.ForeColor;
                }

                if(e.ColumnIndex == 0)
                {
                    Rectangle textRectangle = e.Bounds;
                    if(CheckBoxes)
                    {
                        // Check box geometry: the box is centered vertically, with a margin
                        // clamped at 0 for very short rows. For example, a 20-pixel row with a
                        // 13-pixel box gives a margin of (20 - 13) / 2 = 3. The text starts after
                        // the box plus 9 scaled pixels, and the box sits 4 scaled pixels from the
                        // left edge.
                        int checkBoxSize = Graphic.GetCheckBoxSize(WindowScaling);
                        // define spacing and calculate the drawing regions
                        int checkBoxYMargin = Math.Max((e.Bounds.Height - checkBoxSize) / 2, 0);
                        int checkBoxLength = checkBoxSize + Graphic.ScaleBy(WindowScaling, 9);

                        TextFormatFlags textFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
                        Point checkBoxPoint = new Point(e.Bounds.X + Graphic.ScaleBy(WindowScaling, 4), e.Bounds.Y + checkBoxYMargin);
                        Rectangle textBounds = new Rectangle(e.Bounds.X + checkBoxLength, e.Bounds.Y, e.Bounds.Width - checkBoxLength, e.Bounds.Height);

                        // draw the CheckBox and the text

                        CheckBoxState checkState;
                        // The state is chosen in order: a disabled control wins over hot tracking,
                        // and hot tracking wins over normal. The checked and unchecked branches
                        // follow the same order.
                        if(e.Item.Checked)
                        {
                            if(!Enabled)
                            {
                                checkState = CheckBoxState.CheckedDisabled;
                            }
                            else if(e.ItemState.HasFlag(ListViewItemStates.Hot))
                            {
                                checkState = CheckBoxState.CheckedHot;
                            }
                            else
                            {
                                checkState = CheckBoxState.CheckedNormal;
                            }
                        }
                        else
                        {
                            if(!Enabled)
                            {
                                checkState = CheckBoxState.UncheckedDisabled;
                            }
                            else if(e.ItemState.HasFlag(ListViewItemStates.Hot))
                            {
                                checkState = CheckBoxState.UncheckedHot;
                            }
                            else
                            {
                                checkState = CheckBoxState.UncheckedNormal;
                            }
                        }

                        // The helper draws both the check box and the item text. The false
                        // argument is passed to the helper as given.
                        CheckBoxDrawingHelper.Draw(e.Graphics, checkBoxPoint, textBounds, e.Item.Text, Font, textFlags, textColor, false, checkState);
                    }
                    else
                    {
                        if(BoxSelection)
                        {
                            if(e.Item.Selected)
                            {
                                // The triangle marker fills the 21-pixel strip at the left. With
                                // diffx 5 and diffy 4 its points are (X+6, Top+4), (X+6, Bottom-4)
                                // and (X+16, middle), so it points right.
                                using(var brush = new SolidBrush(Graphic.InvertColor(e.Item.BackColor)))
                                {
                                    int diffx = 5, diffy = 4;
                                    e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                                    e.Graphics.FillPolygon(brush, new Point[] {
                                new Point(textRectangle.X + diffx + 1, textRectangle.Y+diffy),
                                new Point(textRectangle.X + diffx + 1, textRectangle.Bottom-diffy),
                                new Point(textRectangle.X + 21 - diffx, textRectangle.Y + textRectangle.Height / 2) });
                                }
                            }
                            // In box-selection mode the text always moves past the marker strip,
                            // even on unselected rows, so the text of every row lines up.
                            textRectangle.X += 21;
                            textRectangle.Width -= 21;
                        }

                        TextRenderer.DrawText(e.Graphics, e.Item.Text, Font, textRectangle, textColor,
                        TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
                    }
                }
                else if(e.ColumnIndex == 1)
                {
                    // Only centered alignment from the column header is followed; any other
                    // alignment draws left-aligned text. Columns after index 1 get their
                    // background but no text.
                    var ha = Columns[e.ColumnIndex].TextAlign;
                    TextFormatFlags textFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
                    if(ha == HorizontalAlignment.Center)
                    {
                        textFlags |= TextFormatFlags.HorizontalCenter;
                    }
                    TextRenderer.DrawText(e.Graphics, e.SubItem.Text, Font, e.Bounds, textColor, textFlags);
                }
                #endregion

            }

            /// <summary>
            /// Returning false keeps the IME from being enabled for this control.
            /// </summary>
            protected override bool CanEnableIme => false;

            protected override void Dispose(bool disposing)
            {
                // The header subclass is released before the base dispose destroys the window
                // handles.
                if(headerWindowSubclass != null)
                {
                    headerWindowSubclass.ReleaseHandle();
                    headerWindowSubclass = null;
                }
                base.Dispose(disposing);
            }

            protected override void OnHandleCreated(EventArgs e)
            {
                base.OnHandleCreated(e);
                // The header is subclassed once per instance. The null check keeps a later handle
                // creation from wrapping it a second time.
                if(headerWindowSubclass == null)
                {
                    // LVM_GETHEADER returns the list view's header window. If it returns zero, no
                    // subclass is made and the header keeps its default painting.
                    var hWndHeader = PInvoke.SendMessage(Handle, NativeConstants.LVM_GETHEADER, 0, 0);
                    if(hWndHeader != IntPtr.Zero)
                    {
                        headerWindowSubclass = new WindowSubclass(hWndHeader, headerSubclassProc);
                    }
                }
            }

            protected override void WndProc(ref Message m)
            {
                switch(m.Msg)
                {
                    // Setting the result and skipping the base swallows WM_SYSCHAR, so
                    // Alt+character keystrokes are not processed by the list view.
                    case WM_SYSCHAR:
                        m.Result = IntPtr.Zero;
                        break;
                    // For a left button release, the native default procedure runs first and then
                    // the normal WinForms processing, so the message is handled by both.
                    case WM_LBUTTONUP:
                        DefWndProc(ref m);
                        base.WndProc(ref m);
                        break;
                    default:
                        base.WndProc(ref m);
                        break;
                }
            }

            private bool headerSubclassProc(ref Message msg)
            {
                // The header is only custom painted in night mode, and only when the last column
                // ends before the right edge of the header window.
                if(msg.Msg == PInvoke.WM_PAINT && QEnvironment.InNightMode)
                {
                    // The far position of the last column is -1 when it cannot be found, and then
                    // painting is left to the default path.
                    int lastColRight = CompatibleView.GetLastColumnFarPos(msg.HWnd);
                    if(lastColRight != -1)
                    {
                        var wndRect = PInvoke.GetWindowRect(msg.HWnd);
                        var emptyRect = new Rectangle(lastColRight, 0, wndRect.Width - lastColRight, wndRect.Height);
                        if(emptyRect.Width > 0)
                        {
                            // The default procedure paints the columns first. After that the
                            // leftover strip to the right is filled with the light shell color
                            // through a separate DC, which is always released in finally.
                            headerWindowSubclass.DefaultWindowProcedure(ref msg);
                            var hdc = PInvoke.GetDC(msg.HWnd);
                            try
                            {
                                using(var gr = Graphics.FromHdc(hdc))
                                using(var brush = new SolidBrush(ShellColors.Light))
                                {
                                    gr.FillRectangle(brush, emptyRect);
                                }
                            }
                            finally
                            {
                                PInvoke.ReleaseDC(msg.HWnd, hdc);
                            }
                            return true; // custom drawing complete.
                        }
                    }
                }
                // Returning false lets the subclass pass the message on for default handling.
                return false;
            }

            public CollapsibleListViewGroup InsertGroup(string key, string headerText, bool fCollapsible, string imageKey, bool fCollapsed = false)
            {
                // The order matters: the WinForms group is added to Groups first, so the native
                // group and its ID exist before UpdateGroupEx sends LVM_SETGROUPINFO.
                CollapsibleListViewGroup item = new CollapsibleListViewGroup(key, headerText, fCollapsible, imageKey);
                Groups.Add(item.ListViewGroup);
                UpdateGroupEx(item, UpdateGroupFlags.All, fCollapsible, fCollapsed);
                lstGroups.Add(item);
                return item;
            }

            public void CollapseAll()
            {
                // Each tracked group's Collapsed setter is used, and groups that are not
                // collapsible drop the collapsed bit in UpdateGroupEx.
                foreach(var group in lstGroups)
                {
                    group.Collapsed = true;
                }
            }

            public void Expand(ListViewGroup g)
            {
                // Only the first tracked wrapper for g is expanded. A group that is not tracked is
                // ignored without error.
                foreach(var group in lstGroups)
                {
                    if(group.ListViewGroup == g)
                    {
                        group.Collapsed = false;
                        return;
                    }
                }
            }

            private unsafe void UpdateGroupEx(CollapsibleListViewGroup clg, UpdateGroupFlags flags, bool fCollapsible, bool fCollapsed)
            {
                // With no flags, no message is sent at all.
                if(flags != 0)
                {
                    LVGROUP lvgroup;
                    // The native struct is built from zero: cbSize must match the struct size, and
                    // only the bits named in mask and stateMask are applied.
                    lvgroup.cbSize = sizeof(LVGROUP);
                    lvgroup.mask = 0;
                    lvgroup.stateMask = 0;
                    lvgroup.state = 0;

                    if(flags.HasFlag(UpdateGroupFlags.Collapsible))
                    {
                        lvgroup.mask |= NativeConstants.LVGF_STATE;
                        lvgroup.stateMask |= NativeConstants.LVGS_COLLAPSIBLE;
                        lvgroup.state |= fCollapsible ? NativeConstants.LVGS_COLLAPSIBLE : 0;
                    }
                    // The collapsed bit is sent only for groups whose Collapsible property is
                    // true. For the others the mask may stay 0, and the message then changes
                    // nothing.
                    if(flags.HasFlag(UpdateGroupFlags.Collapsed) && clg.Collapsible)
                    {
                        lvgroup.mask |= NativeConstants.LVGF_STATE;
                        lvgroup.stateMask |= NativeConstants.LVGS_COLLAPSED;
                        lvgroup.state |= fCollapsed ? NativeConstants.LVGS_COLLAPSED : 0;
                    }
                    // A title image is set only when a key is present and a group image list is
                    // attached. IndexOfKey gives -1 for an unknown key, and -1 is passed on as is.
                    if(flags.HasFlag(UpdateGroupFlags.ImageIndex) && !string.IsNullOrEmpty(clg.ImageKey) && imageListGroup != null)
                    {
                        lvgroup.mask |= NativeConstants.LVGF_TITLEIMAGE;
                        lvgroup.iTitleImage = imageListGroup.Images.IndexOfKey(clg.ImageKey);
                    }
                    // Reading Handle creates the list view's window if it does not exist yet, so
                    // this call works before the control is shown.
                    PInvoke.SendMessage(Handle, NativeConstants.LVM_SETGROUPINFO, (void*)new IntPtr(clg.ID), &lvgroup);
                }
            }

            private unsafe bool isGroupCollapsed(CollapsibleListViewGroup clg)
            {
                LVGROUP lvgroup;
                lvgroup.cbSize = sizeof(LVGROUP);
                // Only the collapsed bit is requested, so only that part of state is read back.
                lvgroup.mask = NativeConstants.LVGF_STATE;
                lvgroup.stateMask = NativeConstants.LVGS_COLLAPSED;
                PInvoke.SendMessage(Handle, NativeConstants.LVM_GETGROUPINFO, (void*)new IntPtr(clg.ID), &lvgroup);
                return (lvgroup.state & NativeConstants.LVGS_COLLAPSED) != 0;
            }

            /// <summary>
            /// Replaces the image list used for group header icons. Events move from the old list
            /// to the new one, so a recreated handle is resent and a disposed list is detached.
            /// </summary>
            public void SetGroupImageList(ImageList imageList, bool fCreateHandle)
            {
                if(imageListGroup != imageList)
                {
                    if(imageListGroup != null)
                    {
                        imageListGroup.RecreateHandle -= imageListGroup_RecreateHandle;
                        imageListGroup.Disposed -= imageListGroup_Disposed;
                    }
                    imageListGroup = imageList;
                    if(imageListGroup != null)
                    {
                        imageListGroup.RecreateHandle += imageListGroup_RecreateHandle;
                        imageListGroup.Disposed += imageListGroup_Disposed;
                    }

                    // fCreateHandle forces the window into existence so the image list is applied
                    // right away. Otherwise it is applied only if a handle already exists.
                    if(fCreateHandle && !IsHandleCreated)
                    {
                        CreateHandle();
                    }

                    if(IsHandleCreated)
                    {
                        // Passing a null list sends a zero handle, which clears the group header
                        // image list.
                        PInvoke.SendMessage(Handle, NativeConstants.LVM_SETIMAGELIST, new IntPtr(NativeConstants.LVSIL_GROUPHEADER), imageListGroup == null ? IntPtr.Zero : imageListGroup.Handle);
                    }
                }
            }

            public IList<CollapsibleListViewGroup> CollapsibleGroups { get { return lstGroups; } }

            private void imageListGroup_Disposed(object sender, EventArgs e)
            {
                // A disposed image list is detached through the normal path, which also unhooks
                // its events.
                SetGroupImageList(null, false);
            }

            private void imageListGroup_RecreateHandle(object sender, EventArgs e)
            {
                // When the image list's handle changes, the new handle is sent again so the groups
                // do not keep a stale one.
                if(IsHandleCreated)
                {
                    PInvoke.SendMessage(Handle, NativeConstants.LVM_SETIMAGELIST, new IntPtr(NativeConstants.LVSIL_GROUPHEADER), imageListGroup == null ? IntPtr.Zero : imageListGroup.Handle);
                }
            }

            /// <summary>
            /// The designer default matches the auto-property's false.
            /// </summary>
            [DefaultValue(false)]
            public bool BoxSelection { get; set; }

        }

        /// <summary>
        /// Table layout panel that paints even-numbered rows in StripeColor, but only in cells that
        /// hold a control.
        /// </summary>
        private sealed class StripeTableLayoutPanel : TableLayoutPanel
        {
            public StripeTableLayoutPanel() : base()
            {
                // The DefaultValue attribute below names the same color, so the designer does not
                // serialize the default.
                StripeColor = Color.FromArgb(246, 250, 255);
            }

            [DefaultValue(typeof(Color), "246, 250, 255")]
            public Color StripeColor { get; set; }

            protected override void OnCellPaint(TableLayoutCellPaintEventArgs e)
            {
                // The base painting runs first and the stripe is filled over it. With rows 0 to 3,
                // rows 0 and 2 are striped where a control sits, and empty cells stay unpainted.
                base.OnCellPaint(e);

                // Paint the backcolor if the cell index is even
                if(e.Row % 2 == 0 && GetControlFromPosition(e.Column, e.Row) != null)
                {
                    using(var brush = new SolidBrush(StripeColor))
                    {
                        e.Graphics.FillRectangle(brush, e.CellBounds);
                    }
                }
            }
        }

        /// <summary>
        /// List item that carries a shortcut-entry number in KeyShortcut beside its column texts.
        /// </summary>
        private sealed class ListViewItemEx : ListViewItem
        {
            public ListViewItemEx(string[] items) : base(items)
            {
            }

            public int KeyShortcut { get; set; }
        }

        /// <summary>
        /// Tree node with a reserved icon that is resolved lazily, a lock overlay icon shown when
        /// the node is locked, a group color and an IDL byte array. NotifyPaint must be called
        /// while the node is in a TreeView that has an ImageList.
        /// </summary>
        private sealed class TreeNodeEx : TreeNode, IItemWithImage
        {
            private ImageReservationKey irk;
            private bool fImageLoaded;
            private bool fLockedImageCreated;
            private bool fLocked;
            /// <summary>
            /// -1 is the starting value of GroupColor.
            /// </summary>
            private int groupColor = -1;
            private byte[] idl;

            public TreeNodeEx()
            {
                // -1 marks both image indexes as not yet resolved. NotifyPaint fills them in.
                InitialiImageIndex = LockedImageIndex = -1;
            }

            public TreeNodeEx(string text) : base(text)
            {
                InitialiImageIndex = LockedImageIndex = -1;
            }

            public void SetImageReservationKey(string path, string ext)
            {
                // The reservation is tied to this node, and both image keys point at the reserved
                // key until NotifyPaint resolves a real index.
                irk = ImageReservationKey.Reserve(this, path, ext);
                irk.TreeNode = this;
                ImageKey = SelectedImageKey = irk.ImageKey;
            }

            public void SetChecked(bool fCheckedInitially)
            {
                // The initial check state also sets the lock flag directly, so the Locked setter's
                // image swap does not run here.
                Checked = fLocked = fCheckedInitially;
            }

            public void NotifyPaint()
            {
                // The icon is resolved only once, on the first NotifyPaint.
                if(!fImageLoaded)
                {
                    fImageLoaded = true;

                    // Nodes with no reservation, or a reservation under the folder key, take the
                    // tree's folder icon, and only when the node has no ImageKey of its own.
                    if(irk == null || irk.ImageKey == "folder")
                    {
                        if(string.IsNullOrEmpty(this.ImageKey))
                        {
                            int folderIndex = TreeView.ImageList.Images.IndexOfKey("folder");
                            if(folderIndex != -1)
                            {
                                SelectedImageIndex = ImageIndex = InitialiImageIndex = folderIndex;
                            }
                        }
                    }
                    else
                    {
                        // The reservation is pointed at this tree and its image list before
                        // loading. If LoadReservedImage returns false, an image already in the
                        // list under that key is used instead.
                        irk.Control = TreeView;
                        irk.ImageList = TreeView.ImageList;
                        if(!ImageReservationKey.LoadReservedImage(irk))
                        {
                            int imageIndex = TreeView.ImageList.Images.IndexOfKey(irk.ImageKey);
                            if(imageIndex != -1)
                            {
                                SelectedImageIndex = ImageIndex = InitialiImageIndex = imageIndex;
                            }
                        }
                    }
                }

                // The lock icon is built only once, and only for a checked node with a reservation
                // whose image is already in the tree's list.
                if(Checked && !fLockedImageCreated)
                {
                    fLockedImageCreated = true;

                    if(TreeView.ImageList != null)
                    {
                        if(irk != null)
                        {
                            if(TreeView.ImageList.Images.ContainsKey(irk.ImageKey))
                            {
                                Image baseImage = TreeView.ImageList.Images[irk.ImageKey];
                                if(baseImage != null)
                                {
                                    // The lock icon is 16 by 16: the base image is scaled to fill
                                    // it, and the lock overlay is drawn in a 9 by 11 box at (7,
                                    // 5), in the lower right.
                                    Bitmap bitmap = new Bitmap(16, 16);
                                    using(Graphics gr = Graphics.FromImage(bitmap))
                                    {
                                        var anchor = new Rectangle(0, 0, 16, 16);
                                        gr.DrawImage(baseImage, anchor);
                                        gr.DrawImage(Resources_Image.tabLocked, new Rectangle(7, 5, 9, 11));
                                    }
                                    // Adding the tick count in hex makes the key differ from the
                                    // base key and from lock icons made earlier.
                                    string imageKey = irk.ImageKey + DateTime.Now.Ticks.ToString("X");
                                    TreeView.ImageList.Images.Add(imageKey, bitmap);
                                    int imageIndex = TreeView.ImageList.Images.IndexOfKey(imageKey);
                                    // The new icon is shown right away and remembered as
                                    // LockedImageIndex for the Locked setter.
                                    SelectedImageIndex = ImageIndex = LockedImageIndex = imageIndex;
                                }
                            }
                        }
                    }
                }
            }

            public int InitialiImageIndex { get; set; }

            public int LockedImageIndex { get; set; }

            public bool Locked
            {
                get
                {
                    return fLocked;
                }
                set
                {
                    // Images change only when the value actually changes. The flag is stored
                    // either way.
                    if(fLocked ^ value)
                    {
                        if(value)
                        {
                            // Locking shows LockedImageIndex, which is still -1 until NotifyPaint
                            // has built the lock icon.
                            ImageIndex = SelectedImageIndex = LockedImageIndex;
                        }
                        else if(InitialiImageIndex == -1 && irk != null && irk.ImageKey == "folder")
                        {
                            // A folder node whose initial index was never resolved looks up the
                            // folder icon now and remembers it.
                            ImageIndex = SelectedImageIndex = InitialiImageIndex = TreeView.ImageList.Images.IndexOfKey("folder");
                        }
                        else
                        {
                            // Any other unlock goes back to the index found by NotifyPaint, or -1
                            // if none was found.
                            ImageIndex = SelectedImageIndex = InitialiImageIndex;
                        }
                    }
                    fLocked = value;
                }
            }

            public int GroupColor
            {
                get
                {
                    return groupColor;
                }
                set
                {
                    groupColor = value;
                }
            }

            /// <summary>
            /// Stores the node's IDL byte array exactly as it is assigned.
            /// </summary>
            public byte[] IDL { get { return idl; } set { idl = value; } }
        }

        private sealed class TreeNodeFolder : TreeNode
        {
            public TreeNodeFolder(string s) : base(s)
            {
            }
        }

        /// <summary>
        /// One match from searching the options. It records the matching text, the tab it belongs
        /// to, the control it points at, and the index of the inner tab page that holds that
        /// control. It sorts by text or by genre.
        /// </summary>
        private sealed class OptionSearchResultItem : ComparableObject<OptionSearchResultItem>
        {
            /// <summary>
            /// The genre names are indexed by the numeric value of OptionDialogTab.
            /// </summary>
            private static string[] genreDisplayText = StringResources.Option.OptionGenre;

            public OptionSearchResultItem(string text, PritaNix.OptionDialogTab odt, Control ctrl)
            {
                Tab = odt;
                // Spaces and commas are trimmed from both ends, so " Show tabs, " becomes "Show
                // tabs".
                Text = text.Trim(' ', ',');
                Control = ctrl;
                int ixTabPage;
                // The out value from GetAnscestorTabControl is kept as the inner tab page index.
                GetAnscestorTabControl(ctrl, out ixTabPage);
                InnerTabPageIndex = ixTabPage;
            }

            public PritaNix.OptionDialogTab Tab { get; set; }

            public string Text { get; set; }

            public Control Control { get; set; }

            public string Genre
            {
                get
                {
                    // Tab's integer value must be a valid index into the genre name array.
                    return genreDisplayText[(int)Tab];
                }
            }
            public string HitText
            {
                get
                {
                    return Text + ", " + Genre;
                }
            }

            public int InnerTabPageIndex { get; set; }

            public ListViewItem ListViewItem { get; set; }

            public TreeNode TreeNode { get; set; }

            public int Index { get; set; }

            protected override int CompareCore(OptionSearchResultItem other, int currentSort, int ascending)
            {
                switch(currentSort)
                {
                    case 1:
                        // Sort column 1 compares by text and every other column by genre. The
                        // ascending factor is multiplied in, so -1 reverses the order. The string
                        // comparison is culture-sensitive.
                        return Text.CompareTo(other.Text) * ascending;
                    default:
                        return Genre.CompareTo(other.Genre) * ascending;
                }
            }
        }
        #endregion

        #region Vars
        /// <summary>
        /// The 16-pixel or 24-pixel strip and its matching cell size are picked together from the
        /// maximum scaling, so image and size always agree.
        /// </summary>
        private static ImageStrip imageStrip = new ImageStrip(
            Graphic.SelectValueByMaxScaling(Resources_Image.optionImageStrip16, Resources_Image.optionImageStrip24),
            Graphic.SelectValueByMaxScaling(new Size(16, 16), new Size(24, 24)),
            false);

        private static ImageStrip imageStripFileOps = new ImageStrip(
            Graphic.SelectValueByMaxScaling(Resources_Image.fileOperations16, Resources_Image.fileOperations24),
            Graphic.SelectValueByMaxScaling(new Size(16, 16), new Size(24, 24)),
            false);

        /// <summary>
        /// Filled once, when the type is initialized, from loadOptionTabIndex. It is shared by
        /// every dialog instance.
        /// </summary>
        public static int indexOptionsDialogTab = loadOptionTabIndex();

        #region key shortcut listview order for localization
        /// <summary>
        /// Each array lists shortcut entry numbers in display order for one group, with the
        /// trailing comment naming the entry's text resource. The order is not numeric: for
        /// example, 82 comes between 7 and 8 here.
        /// </summary>
        private static int[] KeyShortcutGroup_TabAndNavigation = {
            0, // // ComboBox.NewTab
            1, // QT.KsSnavAddNewTabN
            2, // TreeView.SingleClickNavigate
            3, // QT.KsSnavOpenSelectedItems
            4, // QT.KsSnavParent
            5, // QT.KsSnavForward
            6, // QT.KsSnavBack
            7, // QT.KsSnavFocusDirectoryBar
            82, // QT.KsSnavToggleCheckbox
	        8, // QT.KsSnavRefresh
            9, // QT.KsSnavRootDirInNewTab
            10, // QT.KsSnavHomeDirInNewTab
            11, // QT.KsSnavDesktopDirInNewTab
            12, // QT.KsSnavRoot
            13, // QT.KsSnavHome
            116, // QT.KsSnavDesktopDir
            14, // QT.KsSnavRibbonMenu
	        15, // QT.KsCompletionPrediction
            16, // QT.KsSnavIeTypeAutoCompletion
            17, // QT.KsSnavRenameTab
            18, // QT.SwapWithTabOnTheRight
            112, // QT.SwapWithTabOnTheLeft
            113, // QT.EnableTabDragMove
            160, // QT.KsSnavSelectNextTab
            161, // QT.KsSnavSelectPrevTab
            162, // QT.KsSelectTabHomeTab
            163, // QT.KsSelectTabEndTab
            165, // QT.KsSelectTabNumber1
            166, // QT.KsSelectTabNumber2
            167, // QT.KsSelectTabNumber3
            168, // QT.KsSelectTabNumber4
            169, // QT.KsSelectTabNumber5
            170, // QT.KsSelectTabNumber6
            171, // QT.KsSelectTabNumber7
            172, // QT.KsSelectTabNumber8
            173, // QT.KsSelectTabNumber9
            174, // QT.KsSelectTabNumber0
        };
        private static int[] KeyShortcutGroup_WindowAndToolbar = {
            33, // QT.Win
            34, // QT.AltWin
            35, // QT.StackBrowsedFolders
            43, // QT.KsWinToolS
            78, // QT.KsWinToolFav
            26, // QT.KsSnavOpenInDefaultFileManager
      	    110, // QT.Winmain2nd
      	    111, // QT.WinmainIE
      	    114, // QT.WinmainTree
            74, // QT.KsWinMaximizeRestoreExplorer
            75, // QT.KsWinMinimizeRestoreExplorer
            76, // QT.KsWinCloseExplorer
            77, // QT.KsLockExplorerVisibility
            101, // QT.KsWinFreezeDragDrop
            107, // QT.MinimizeToTaskbar
            108, // QT.MinimizeToTray
            109, // QT.KsQuickSwitchIeWindow
            138, // QT.ToggleRootDirInNewTab
            139, // QT.ToggleHomeDirInNewTab
        };
        private static int[] KeyShortcutGroup_Focusing = {
            36, // QT.Focus
            140, // QT.FocusPreviousTab
      	    141, // QT.FocusNextTab
            158, // QT.FocusGoAddress
      	    37, // QT.FocusTreeView
      	    100, // QT.FocusFilelist
            159, // QT.FocusTabFirst
            38, // QT.FocusFilelist1
            39, // QT.FocusFilelist2
            40, // QT.FocusFilelist3
        };
        private static int[] KeyShortcutGroup_Menu = {
            21, // QT.DropdownLongButton
            22, // QT.KsSnavFindFile
            23, // QT.KsSnavFindKeyword
            24, // QT.Undo
            25, // QT.Redo
            81, // QT.KsSnavOpenInNewTab
      	    41, // QT.SubFolderMenu
            115, // QT.KsDisplayRecentlyClosedTabList
            117, // QT.KsShowPinnedItemMenu
            118, // QT.KsShowBackgroundItemMenu
        };
        private static int[] KeyShortcutGroup_FolderView = {
            125, // ClFs.Icon
            126, // ClFs.SmallIcon
            127, // ClFs.List
            128, // ClFs.Details
            129, // ClFs.Tile
            130, // QT.KsFsVwChangeToNextView
            131, // QT.KsFsVwChangeToPreviousView
            132, // QT.KsResetView
            103, // QT.KsFillArea
            104, // QT.KsDecrement
            105, // QT.KsIncrease
            106, // QT.KsOriginalSize
            27, // QT.KsFsCopy
            28, // QT.KsFsCut
            29, // QT.KsFsPaste
            30, // QT.KsFsPasteShortcut
            31, // QT.KsFsSelectAll
            32, // QT.KsFsDeselect
      	    46, // QT.DeselectWhenDbClick
            133, // QT.KsFsChangeValidNameChars
            134, // QT.NcNumericSortOrder
            135, // QT.KsFsSortOrderAZ
            136, // QT.KsFsSortOrderByExtension
            175, // QT.KsFsGroupOrder
	    176, // QT.KsDecreaseOptionalColumnWidth
            177, // QT.KsIncreaseOptionalColumnWidth
            178, // QT.FsSetOptionalColumnWidthToAppropriateWidth
            179, // QT.FsSetAllOptionalColumnWidthToAppropriateWidth
            180, // QT.FsToggleSplitColonInOptionalColumn
        };
        private static int[] KeyShortcutGroup_ExtraViews = {
            151, // QT.KsEsvEntireView
            152, // QT.KsEsvExplorerView
            153, // QT.KsEsvTabBarView
            164, // QT.KsSaveLastExtraView
	    154, // QT.KsEsvStatusBar
        };
        private static int[] KeyShortcutGroup_FileOps = {
            124, // QT.MouseOperationDestFolder
            99, // QT.DestinationHistory
            44, // QT.Foptions
            45, // QT.Spliter
            47, // QT.NameConflicts
            48, // QT.IfNameConflicted
            49, // QT.FileDelete
            50, // QT.RecycleBin
            51, // QT.Confilm
            83, // QT.DragDropOperations
      	    52, // QT.ConfilmOnDrag
            53, // QT.OpRightOnDrag
            59, // QT.OpCopyOnCopy
            60, // QT.OpMoveOnMove
            61, // QT.OpHardLinkOnShiftRightDrag
            62, // QT.OpCopyOnShiftDrag
            63, // QT.OpMoveOnShiftDrag
            64, // QT.OpCreateHLOnDrag
            54, // QT.OpCopyOnRightDrag
            55, // QT.OpSyncHardLinkOnRightDrag
            56, // QT.OpMoveOnRightDrag
            57, // QT.OpSyncHLMoveOnRightDrag
            58, // QT.OpSmartSymLinkOnRightDrag
            65, // QT.OpCopyOnCtrlDrag
            66, // QT.OpHardLinkOnCtrlDrag
            67, // QT.OpMoveOnCtrlDrag
            68, // QT.OpSymLinkOnCtrlDrag
            69, // QT.OpCopyOnLeftDrag
            70, // QT.OpMoveOnLeftDrag
            71, // QT.OpShortcutOnLeftDrag
            72, // QT.OpShortcutOnAltDrag
            73, // QT.OpShortcutOnShiftDrag
            137, // QT.OpSmartSymLinkOnMiddleDrag
            142, // QT.RestrictDropTarget
            143, // QT.RestrictAcceptableDropFiles
            144, // QT.RestrictFolderName
            155, // QT.RetractCaseSensitivity
            145, // QT.RestrictDragTarget
            146, // QT.NoDragTargetAsDropTarget
	    147, // QT.SelectSameTypeAsDragTarget
	    156, // QT.RestrictDroppableFileType
            148, // Options.DropTargetFile
            149, // Options.SearchSubFolder
            150, // Options.DeSelectAfterOperation
	    157, // Options.DropTargetName
        };
        private static int[] KeyShortcutGroup_Preview = {
            42, // QT.Preview
            84, // QT.PvwLocationT
     	    85, // QT.PvwLocationB
            86, // QT.PvwLocationL
            87, // QT.PvwLocationR
            88, // QT.PvwTransparency
            89, // QT.PvwLocation
            90, // QT.KsPreviewTransparencyAlphaAdjust
            91, // QT.PvwLocationAutoAdjust
            92, // QT.PvwCursorCornerShift
            93, // QT.PvwFadeInOut
            94, // QT.PvwFadeDurationSec
            95, // QT.PvwFadeInSpd
            96, // QT.PvwFadeOutSpd
            97, // QT.PvwPersist
            98, // QT.PvwPersistDurationSec
            119, // QT.ExtCodeProperty
            120, // QT.ExtCodeIE
            121, // QT.ExtCodeClip
            122, // QT.CodePage129Hangul
            123, // QT.CodePage128Nihongo
        };
        private static int[] KeyShortcutGroup_Miscs = {
            19, // ComboBox.DblClickComboBox
            79, // QT.UpdateCheckIntervalDays
            20, // QT.MiscsOptions
	    102, // QT.MiscsQTPlugins
            80, // QT.AppLauncher
        };
        #endregion
        /// <summary>
        /// Holds two entry numbers: 37 appears in the focusing group and 8 in the tab and
        /// navigation group.
        /// </summary>
        private static int[] Index_CanPassThru = { 37, 8 };
        #endregion

        #region Vars
        /// <summary>
        /// Shared by every dialog instance and starts at DpiManager.DefaultDpi.
        /// </summary>
        public static int WindowDpi = DpiManager.DefaultDpi;

        #endregion
    }
}
