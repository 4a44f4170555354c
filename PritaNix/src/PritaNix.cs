/*
 * Provides WinForms control subclasses, a wrapper around raw window handles, and data holders for
 * groups, tab restoration, commands and plugin events. GroupItemInfo and RestorationData store
 * shell item IDLs as binary registry values under the user root, and the two follow the same rule:
 * the value name is an index, with an "L" suffix when the item is locked. GroupItemInfo keeps
 * parallel lists of IDLs, lock flags and lazily resolved paths. CommandInfoBase carries a command
 * and its arguments, and CommandInfo copies those arguments in and sends results back through
 * CopyDataToBase.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// Label that shortens long paths with a path-style ellipsis and turns its tooltip on when the
    /// full text doesn't fit; it draws its own text instead of calling base.OnPaint.
    /// </summary>
    internal sealed class PathLabel : Label {
        public PathLabel() {
            // The base properties are set once here because the overrides below pin them and
            // ignore later assignments.
            base.AutoEllipsis = true; base.AutoSize = false;
        }
        [Browsable(false)]
        public override bool AutoSize {
            get { return false; }
            set {
                // Any value is ignored, so the label keeps a fixed size and the ellipsis always
                // has a bound to shorten against.
                base.AutoSize = false;
            }
        }
        [Browsable(false)]
        public new bool AutoEllipsis {
            get { return true; }
            set { }
        }
        [Browsable(false), DefaultValue(false)]
        public new bool UseMnemonic {
            get { return false; }
            set { }
        }
        protected override void OnPaint(PaintEventArgs e) {
            // PathEllipsis 自動対応
            TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.PathEllipsis;
            // Maps TextAlign onto TextFormatFlags; TopLeft adds Default, which is zero, because
            // top and left are already what the renderer does when no flags are given.
            switch(TextAlign) {
                case ContentAlignment.TopLeft: flags |= TextFormatFlags.Default; break;
                case ContentAlignment.TopCenter: flags |= TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.TopRight: flags |= TextFormatFlags.Right; break;
                case ContentAlignment.MiddleLeft: flags |= TextFormatFlags.VerticalCenter; break;
                case ContentAlignment.MiddleCenter: flags |= TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter; break;
                case ContentAlignment.MiddleRight: flags |= TextFormatFlags.Right | TextFormatFlags.VerticalCenter; break;
                case ContentAlignment.BottomLeft: flags |= TextFormatFlags.Bottom; break;
                case ContentAlignment.BottomCenter: flags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.BottomRight: flags |= TextFormatFlags.Bottom | TextFormatFlags.Right; break;
            }
            // Measures with a width of 65536, which is in practice unbounded, so the result is the
            // full text width. For example, text that measures 300 pixels in a 200-pixel-wide
            // label turns the tooltip on.
            Size sz = TextRenderer.MeasureText(e.Graphics, Text, Font, new Size(65536, Height), flags);
            ReflectionUtil.SetShowToolTip(this, (ClientRectangle.Width < sz.Width || ClientRectangle.Height < sz.Height));
            // Draws into the whole client area with the back color, so this call both fills the
            // background and draws the text.
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, BackColor, flags);
        }
    }
    /// <summary>
    /// List view item that carries a shell path and IDL and loads its icon later through an image
    /// reservation, so large lists can be filled before their icons are ready.
    /// </summary>
    internal sealed class QListViewItem : ListViewItem, IItemWithImage {
        private ListView lv;
        private ImageReservationKey imageReservationKey = null;
        public QListViewItem(string[] items, string path, ListView lv) : base(items) {
            this.Path = path;
            this.lv = lv;
        }
        public bool ImageIndexResolved { get; set; }
        public bool IDLResolved { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// ImageKey is assigned at once from the reservation, so the item already points at its
        /// image slot before the image itself is loaded.
        /// </summary>
        public void SetImageReservationKey(string path, string ext) {
            imageReservationKey = ImageReservationKey.Reserve(this, path, ext);
            this.ImageKey = imageReservationKey.ImageKey;
            imageReservationKey.ImageList = Graphic.ImageList;
        }
        public void ResolveImageKey() {
            // The item is marked resolved even when no reservation exists, so a caller that checks
            // this flag won't try it again.
            ImageIndexResolved = true;
            if(imageReservationKey != null) {
                // The reservation is handed its list view and item only here, just before the
                // load, since it needs both to update the right row.
                imageReservationKey.Control = imageReservationKey.ListView = lv;
                imageReservationKey.ListViewItem = this;
                ImageReservationKey.LoadReservedImage(imageReservationKey);
            }
        }
        public byte[] IDL { get; set; }
    }
    /// <summary>
    /// Wraps a raw window handle so it can be passed where an IWin32Window is expected, and reads
    /// or writes its styles and bounds directly through Win32.
    /// </summary>
    internal sealed class Win32Window : IWin32Window {
        public Win32Window(IntPtr hwnd) {
            Handle = hwnd;
        }
        public IntPtr Handle { get; private set; }
        public Int32 Style {
            get {
                // The pointer-sized result is cast to long and then to Int32, which keeps the low
                // 32 bits; window style values fit in 32 bits.
                return (Int32)(long)PInvoke.GetWindowLongPtr(Handle, GWL.STYLE);
            }
            set {
                // The value is written as given; nothing here redraws the window or updates its
                // frame.
                PInvoke.SetWindowLongPtr(Handle, GWL.STYLE, (IntPtr)value);
            }
        }
        public Int32 ExStyle {
            get {
                return (Int32)(long)PInvoke.GetWindowLongPtr(Handle, GWL.EXSTYLE);
            }
            set {
                PInvoke.SetWindowLongPtr(Handle, GWL.EXSTYLE, (IntPtr)value);
            }
        }
        public Rectangle Bounds {
            get { return PInvoke.GetWindowRect(Handle); }
        }
    }
    /// <summary>
    /// WS_EX_COMPOSITED makes Windows paint this panel and its children bottom to top with double
    /// buffering, which cuts flicker when many cells re-layout.
    /// </summary>
    internal sealed class DoubleBufferedTableLayoutPanel : TableLayoutPanel {
        protected override CreateParams CreateParams {
            get {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= Win32.WS_EX_COMPOSITED;
                return cp;
            }
        }
    }
    /// <summary>
    /// On entering focus, all the text is selected, so typing replaces the current number instead
    /// of inserting into it.
    /// </summary>
    internal sealed class NumericUpDownEx : System.Windows.Forms.NumericUpDown {
        protected override void OnEnter(EventArgs e) {
            base.OnEnter(e);
            Select(0, Text.Length);
        }
    }
    /// <summary>
    /// Label that can draw a wavy tomato-colored line under its text, with extra bottom padding
    /// reserved while it is emphasized.
    /// </summary>
    internal sealed class EmphasizableLabel : Label {
        private bool fEmphasized = false;
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if(fEmphasized) {
                Rectangle rct = ClientRectangle;
                // Moves the rectangle up by the bottom padding that Emphasized adds, so the
                // rectangle handed to DrawWaveLine ends where the text area ends.
                rct.Offset(0, -Padding.Bottom);
                // Without AutoSize the client area can be wider than the text, so the line is cut
                // to the measured text width; with AutoSize the client width already fits the
                // text.
                if(!AutoSize)
                    rct.Width = (int)e.Graphics.MeasureString(Text, Font).Width;
                Graphic.DrawWaveLine(e.Graphics, Pens.Tomato, rct, 1f, 1.5f);
            }
        }

        [DefaultValue(false)]
        public bool Emphasized {
            get { return fEmphasized; }
            set {
                // The XOR is true only when the value actually changes, so setting the same value
                // again doesn't reset Padding or start a new layout.
                if(fEmphasized ^ value) {
                    fEmphasized = value;
                    // The padding uses a scaled value of 6, so the space under the text grows with
                    // the display scale; Padding.Empty removes it again.
                    Padding = value ? new Padding(0, 0, 0, Graphic.ScaleByMax(6)) : Padding.Empty;
                }
            }
        }
    }
    /// <summary>
    /// Tab page that passes WM_COMMAND messages to a subscriber before normal processing; the
    /// subscriber gets the message by reference and base.WndProc still runs afterwards.
    /// </summary>
    internal sealed class TabPageEx : TabPage {
        public new event DefWndProc Command;
        public TabPageEx() {
        }
        protected override void WndProc(ref Message m) {
            if(m.Msg == Win32.WM_COMMAND && Command != null) {
                Command(ref m);
            }
            base.WndProc(ref m);
        }
    }
    /// <summary>
    /// Creates its window handle in the constructor, so Invoke and BeginInvoke work at once and run
    /// on the thread that constructed the control.
    /// </summary>
    internal sealed class SyncControl : Control {
        public SyncControl() {
            CreateHandle();
        }
    }
    /// <summary>
    /// Invisible 1x1 borderless form with zero opacity that is never shown in the taskbar and is
    /// placed at the bottom of the z-order without taking focus.
    /// </summary>
    internal sealed class CurrentDesktopRetriever : Form {
        public CurrentDesktopRetriever() {
            SuspendLayout();
            this.Opacity = 0;
            base.ShowInTaskbar = false;
            base.ClientSize = new Size(1, 1);
            base.ControlBox = false;
            base.FormBorderStyle = FormBorderStyle.None;
            base.ShowIcon = false;
            base.ShowInTaskbar = false;

            base.Text = "CurrentDesktopRetrieverWindow";
            ResumeLayout();
        }
        /// <summary>
        /// Hides Form.Show and shows the window through SetWindowPos at HWND_BOTTOM with
        /// NOACTIVATE, so it never comes to the front or takes focus.
        /// </summary>
        public new void Show() {
            PInvoke.SetWindowPos(base.Handle, W32.HWND_BOTTOM, 0, 0, 0, 0, SWP.NOACTIVATE | SWP.SHOWWINDOW | SWP.NOOWNERZORDER);
        }
        /// <summary>
        /// Same as Show(), but the window is also moved and sized to the given rectangle.
        /// </summary>
        public void Show(Rectangle rct) {
            PInvoke.SetWindowPos(base.Handle, W32.HWND_BOTTOM, rct.X, rct.Y, rct.Width, rct.Height, SWP.NOACTIVATE | SWP.SHOWWINDOW | SWP.NOOWNERZORDER);
        }
        /// <summary>
        /// Makes the WinForms show paths open this form without activating it, matching the
        /// SetWindowPos calls above.
        /// </summary>
        protected override bool ShowWithoutActivation {
            get { return true; }
        }
    }
    // 無効化時の正しいものにする
    internal sealed class QLinkLabel : LinkLabel {
        /// <summary>
        /// WM_SETCURSOR is handled here and never reaches LinkLabel's own handling, which would
        /// otherwise choose the cursor over links.
        /// </summary>
        protected override void WndProc(ref Message msg) {
            if(msg.Msg == (int)WM.SETCURSOR) {
                WmSetCursor(ref msg);
                return;
            }
            base.WndProc(ref msg);
        }
        void WmSetCursor(ref Message msg) {
            // WParam is the window under the cursor and the low word of LParam is the hit-test
            // code; only when both point at this control's client area is the arrow cursor set.
            if(msg.WParam == Handle && MCR.LOWORD(msg.LParam) == (uint)HT.CLIENT) {
                PInvoke.SetCursor(PInvoke.LoadCursor(IntPtr.Zero, (IntPtr)Win32.IDC_ARROW));
                msg.Result   = IntPtr.Zero;
            }
            else {
                // メッセージ処理完了せず
                DefWndProc(ref msg);
            }
        }
    }
    /// <summary>
    /// Named group of shell items, kept as parallel lists of IDLs, lock flags and lazily resolved
    /// paths, and saved under the "Groups" key by name.
    /// </summary>
    internal sealed class GroupItemInfo {
        /// <summary>
        /// A read-only view created once over idls; it wraps the list rather than copying it, so
        /// later additions and removals show through Items.
        /// </summary>
        private ReadOnlyCollection<byte[]> wrapper;
        /// <summary>
        /// Add, AddRange and RemoveAt keep idls and locks the same length; paths may be shorter and
        /// is filled only on demand by EnsurePath.
        /// </summary>
        private List<byte[]> idls   = new List<byte[]>();
        private List<string> paths  = new List<string>();
        private List<bool>   locks  = new List<bool>();
        public GroupItemInfo(string groupName) {
            Name	   = groupName;
            // -1 means no color has been assigned; Save skips writing Color in that case.
            Color      = -1;
            wrapper    = new ReadOnlyCollection<byte[]>(idls);
        }
        /// <summary>
        /// Builds a group from one registry key: "IconResource" and "Color" are read as settings,
        /// and every other value is taken as an item IDL whose name ending in "L" marks it locked,
        /// such as "3L". Items are appended in the order GetValueNames returns them; the number in
        /// the name isn't parsed.
        /// </summary>
        public static GroupItemInfo FromRegistryKey(RegistryKey rkItem, string name) {
            GroupItemInfo gif = new GroupItemInfo(name);
            string[] names = rkItem.GetValueNames();
            foreach(string valueName in names) {
                if(valueName == "IconResource") {
                    string iconResource = rkItem.GetValue(valueName) as string;
                    if(!String.IsNullOrEmpty(iconResource))
                        gif.IconResource = iconResource;
                }
                else if(valueName == "Color") {
                    gif.Color = RegistryUtil.GetValueSafe<int>(rkItem, valueName, -1);
                }
                else {
                    // A value that isn't binary comes back as null from the "as" cast and is then
                    // filtered out as an empty IDL.
                    byte[] buffer = rkItem.GetValue(valueName) as byte[];
                    if(!ShellMethods.IsIDLNullOrEmpty(buffer))
                        gif.Add(buffer, valueName.EndsWith("L"));
                }
            }
            return gif;
        }
        /// <summary>
        /// Looks up each name through GroupManager and drops names that are unknown or whose group
        /// has no items; the remaining groups keep the order of the input.
        /// </summary>
        public static GroupItemInfo[] FromNames(string[] groupNames) {
            return groupNames.Select(groupName => {
                                        GroupItemInfo gif;
                                        return (GroupManager.TryGet(groupName, out gif) && gif.Items.Count > 0) ? gif : null;
                                    })
                             .Where(gi => gi != null)
                             .ToArray();
        }
        public string Name { get; set; }
        public ReadOnlyCollection<byte[]> Items {
            get { return wrapper; }
        }
        /// <summary>
        /// Returns the file system path of item index and caches it. In paths, null means not
        /// resolved yet, and String.Empty means resolved but the item has no path, so a ShellItem
        /// is built at most once per item.
        /// </summary>
        public string EnsurePath(int index) {
            if(index < 0 || index > (idls.Count - 1)) throw new ArgumentOutOfRangeException("index", index, "this.idl.Count is " + idls.Count);
            // Pads paths with nulls up to index. For example, with 5 IDLs and 2 cached paths, a
            // request for index 3 grows paths to 4 entries.
            while(index > (paths.Count - 1))
                paths.Add(null);
            if(paths[index] == null) {
                using (ShellItem item = new ShellItem(idls[index], false)) {
                    if(item.HasPath) {
                        paths[index] = item.Path;
                        return item.Path;
                    }
                    paths[index] = String.Empty;
                }
            }
            return paths[index];
        }
        /// <summary>
        /// Empty IDLs are ignored, so idls and locks always grow together; paths is left alone
        /// because EnsurePath pads it later.
        /// </summary>
        public void Add(byte[] item, bool fInitiallyLocked = false) {
            if(!ShellMethods.IsIDLNullOrEmpty(item)) {
                idls.Add(item);
                locks.Add(fInitiallyLocked);
            }
        }
        /// <summary>
        /// Appends each menu item's IDL together with its lock flag, keeping idls and locks the
        /// same length.
        /// </summary>
        public void AddRange(IEnumerable<QMenuItem> menuItems) {
            foreach(QMenuItem qmi in menuItems) {
                idls.Add(qmi.IDL);
                locks.Add(qmi.GroupItemIsLocked);
            }
        }
        /// <summary>
        /// idls.RemoveAt throws first for a bad index, before the other lists are touched. If paths
        /// doesn't reach index, nothing after it was cached, so there is nothing to shift.
        /// </summary>
        public void RemoveAt(int index) {
            idls.RemoveAt(index);
            if(paths.Count > index) paths.RemoveAt(index);
            if(locks.Count > index) locks.RemoveAt(index);
        }
        public void Clear() {
            idls.Clear();
            paths.Clear();
            locks.Clear();
        }
        /// <summary>
        /// Deletes the group's subkey and writes it again, so values left over from an earlier,
        /// larger group don't survive.
        /// </summary>
        public void Save() {
            using (RegistryKey rk = RegistryUtil.OpenUserRoot("Groups", true, true)) {
                if(rk != null) {
                    rk.DeleteSubKey(Name, false);
                    using (RegistryKey rkItem = rk.CreateSubKey(Name)) {
                        if(rkItem != null) {
                            for(int i = 0; i < idls.Count; i++) {
                                // Empty entries are skipped but i still advances, so the saved
                                // names can have gaps, such as "0" followed by "2L"; loading
                                // doesn't depend on the numbers.
                                if(!ShellMethods.IsIDLNullOrEmpty(idls[i])) {
                                    string itemName = i.ToString();
                                    // Reads the lock flag at the same index, which relies on locks
                                    // staying the same length as idls.
                                    if(locks[i]) itemName += "L";
                                    rkItem.SetValue(itemName, idls[i]);
                                }
                            }
                            // Color is written back when one is assigned. Without it, FromRegistryKey
                            // falls back to -1 on reload.
                            if(Color != -1) rkItem.SetValue("Color", Color);
                            // A null IconResource is written as an empty string, and
                            // FromRegistryKey ignores empty strings on reload.
                            rkItem.SetValue("IconResource", IconResource ?? String.Empty);
                        }
                    }
                }
            }
        }
        public int KeyboardShortcut { get; set; }
        public bool IsStartUp { get; set; }
        /// <summary>
        /// Indexes locks directly, so an index outside the list throws.
        /// </summary>
        public bool ItemIsLocked(int index) {
            return locks[index];
        }
        public string IconResource { get; set; }
        public int Color { get; set; }
        public bool HasValidColor {
            get {
                return ViewColorManager.IsValidColor(Color);
            }
        }
    }
    /// <summary>
    /// One tab to restore: its IDL, whether it was locked, and the name of the group recorded at
    /// its position, if any.
    /// </summary>
    internal sealed class RestorationData {
        public byte[] IDL;
        public bool Locked;
        public string GroupName;
        public RestorationData(byte[] idl, bool fLocked, string groupName) {
            this.IDL        = idl;
            this.Locked     = fLocked;
            this.GroupName  = groupName;
        }
        /// <summary>
        /// Reads the saved tabs for one view. The unnamed default value holds the active tab's
        /// index as text, and every other value is a tab IDL. Group names come from the "Groups"
        /// value under the "Info" subkey and are matched to tabs by their position in the
        /// enumeration.
        /// </summary>
        public static List<RestorationData> Get(bool fStartUp, out int indexActivate, TargetView targetView = TargetView.Default) {
            List<RestorationData> list = new List<RestorationData>();
            List<string> groupNames = new List<string>();
            indexActivate = 0;
            try {
                using (RegistryKey rkInfo = RegistryUtil.OpenUserRoot(@"Volatile\" + GetRestorationRoot(targetView) + @"\Info", false, false)) {
                    if(rkInfo != null) {
                        string[] arrGroupNames = rkInfo.GetValue("Groups") as string[];
                        if(arrGroupNames != null) {
                            groupNames.AddRange(arrGroupNames);
                        }
                    }
                }
                using (RegistryKey rkRest = RegistryUtil.OpenUserRoot(@"Volatile\" + GetRestorationRoot(targetView), false, false)) {
                    if(rkRest != null) {
                        // At startup with RestoreLockedTabs set, only tabs whose names end in "L"
                        // are returned.
                        bool fHaltLockedTab = fStartUp && Config.Bool(Scts.RestoreLockedTabs);
                        int indexGroupNames = 0;
                        string[] names = rkRest.GetValueNames();
                        foreach(string valueName in names) {
                            if(valueName.Length == 0) {
                                string p = rkRest.GetValue(String.Empty) as string;
                                if(!String.IsNullOrEmpty(p))
                                    Int32.TryParse(p, out indexActivate);
                            }
                            else {
                                bool fLocked = valueName.EndsWith("L");
                                if(!fHaltLockedTab || fLocked) {
                                    byte[] idl = rkRest.GetValue(valueName) as byte[];
                                    if(!ShellMethods.IsIDLNullOrEmpty(idl)) {
                                        string groupName = null;
                                        if(groupNames.Count > indexGroupNames) groupName = groupNames[indexGroupNames];
                                        list.Add(new RestorationData(idl, fLocked, groupName));
                                    }
                                }
                                // The counter advances for skipped tabs too, so group names stay
                                // aligned. If the names come back as 0, 1L, 2 with groups A, B, C
                                // and only locked tabs are kept, the single result is 1L with
                                // group B.
                                indexGroupNames++;
                            }
                        }
                    }
                }
            }
            catch(Exception) {
            }

            return list;
        }
        /// <summary>
        /// Writes the closing tabs for one view, replacing the whole restoration subtree, including
        /// Info, each time.
        /// </summary>
        public static void Save(IList<LogData> closings, IList<bool> lockedTabs, IEnumerable<GroupItemInfo> groups, TargetView targetView = TargetView.Default) {
            // For the default view nothing is written while the current Explorer window is rooted,
            // so the previously saved tabs stay as they are.
            if(targetView == TargetView.Default && ExplorerManager.CurrentExplorerIsRooted) {
                return;
            }

            try {
                using (RegistryKey rkVolatile = RegistryUtil.OpenUserRoot("Volatile", true, true)) {
                    if(rkVolatile != null) {
                        rkVolatile.DeleteSubKeyTree(GetRestorationRoot(targetView), false);
                        using (RegistryKey rkRestoration = rkVolatile.CreateSubKey(GetRestorationRoot(targetView))) {
                            for(int i = 0; i < closings.Count; i++) {
                                string itemName = i.ToString();
                                // lockedTabs may be shorter than closings; tabs past its end are
                                // saved as unlocked.
                                if(lockedTabs.Count > i && lockedTabs[i]) itemName += "L";
                                rkRestoration.SetValue(itemName, closings[i].IDL);
                                if(closings[i].Active) {
                                    // The active tab's index is stored as text in the default
                                    // value; if more than one tab is active, the last one wins.
                                    rkRestoration.SetValue(String.Empty, i.ToString());
                                }
                            }
                            using (RegistryKey rkInfo = rkRestoration.CreateSubKey("Info")) {
                                List<string> ln = new List<string>();
                                if(groups != null) {
                                    foreach(GroupItemInfo gif in groups)
                                        ln.Add(gif != null ? gif.Name : String.Empty);
                                }
                                rkInfo.SetValue("Groups", ln.ToArray());
                            }
                        }
                    }
                }
            }
            catch(Exception) {
            }
        }
        /// <summary>
        /// Default and any other view share "Restoration"; only Second and Third get their own
        /// keys.
        /// </summary>
        private static string GetRestorationRoot(TargetView targetView) {
            switch(targetView) {
                case TargetView.Second:
                    return "Restoration2nd";
                case TargetView.Third:
                    return "Restoration3rd";
            }
            return "Restoration";
        }
    }
    [Serializable]
    internal class CommandInfoBase {
        public CommandInfoBase() { }
        public CommandInfoBase(BarCommand command) {
            Command = command;
        }
        public CommandInfoBase(BarCommand command, IntPtr hwnd, ScriptingCommand scriptingCommand) {
            Command = command;
            Hwnd = hwnd;
            ScriptingCommand = scriptingCommand;
        }

        public BarCommand Command { get; set; }
        public ScriptingCommand ScriptingCommand { get; set; }
        public BarCommandOptions Options { get; set; }
        public int Int { get; set; }
        public int[] Ints { get; set; }
        public string Str { get; set; }
        public string[] Strs { get; set; }
        public byte[] IDL { get; set; }
        public List<byte[]> IDLs { get; set; }
        public bool Bool { get; set; }
        public object Object { get; set; }
        public TargetView TargetView { get; set; }
        public IntPtr Hwnd { get; set; }
        public bool Scripting { get; set; }
        public bool Handled { get; set; }
        public CommandReturnType ReturnType { get; set; }

        /// <summary>
        /// Boxes the return slot chosen by ReturnType; for example, Int with ReturnInt32 of 5 gives
        /// a boxed 5, and None or any unlisted type gives null.
        /// </summary>
        public object MakeReturnValue() {
            switch(ReturnType) {
                case CommandReturnType.Int: return ReturnInt32;
                case CommandReturnType.Ints: return ReturnInt32Array;
                case CommandReturnType.Str: return ReturnString;
                case CommandReturnType.Strs: return ReturnStringArray;
                case CommandReturnType.Bool: return ReturnBoolean;
                case CommandReturnType.Bytes: return ReturnByteArray;
                case CommandReturnType.Object: return ReturnObject;
                default: return null;
            }
        }

        public ItemIDList ItemIDList {
            // Converts IDL with ItemIDList's explicit conversion each time the property is read;
            // the result is not cached.
            get { return (ItemIDList)IDL; }
        }
        #region 返戻値
        public int ReturnInt32 { get; set; }
        public int[] ReturnInt32Array { get; set; }
        public string ReturnString { get; set; }
        public string[] ReturnStringArray { get; set; }
        public bool ReturnBoolean { get; set; }
        public byte[] ReturnByteArray { get; set; }
        public object ReturnObject { get; set; }
        #endregion
    }
    /// <summary>
    /// Command object built from a CommandInfoBase or from typed arguments. Return values travel
    /// back to the base object only through CopyDataToBase; Handled is copied in neither direction.
    /// </summary>
    internal sealed class CommandInfo : CommandInfoBase {
        public QTabItem          Tab;
        public MenuItemArguments Mia;
        /// <summary>
        /// Copies every argument from the base, including ReturnType, but not the return slots,
        /// Handled, Tab or Mia.
        /// </summary>
        public CommandInfo(CommandInfoBase infoBase) {
            this.Command        = infoBase.Command;
            this.ScriptingCommand = infoBase.ScriptingCommand;
            this.Options        = infoBase.Options;
            this.Scripting      = infoBase.Scripting;
            this.ReturnType     = infoBase.ReturnType;
            this.Hwnd           = infoBase.Hwnd;
            this.Int            = infoBase.Int;
            this.Ints           = infoBase.Ints;
            this.Str            = infoBase.Str;
            this.Strs           = infoBase.Strs;
            this.IDL            = infoBase.IDL;
            this.IDLs           = infoBase.IDLs;
            this.Bool           = infoBase.Bool;
            this.Object         = infoBase.Object;
            this.TargetView     = infoBase.TargetView;
        }

        public CommandInfo(BarCommand command) {
            this.Command    = command;
        }
        public CommandInfo(BarCommand command, MenuItemArguments mia) {
            this.Command    = command;
            this.Mia        = mia;
        }
        public CommandInfo(BarCommand command, string str, BarCommandOptions options = default(BarCommandOptions)) {
            this.Command = command;
            this.Str     = str;
            this.Options = options;
        }
        public CommandInfo(BarCommand command, string[] strs, BarCommandOptions options = default(BarCommandOptions))
        {
            this.Command = command;
            this.Strs = strs;
            this.Options = options;
        }
        public CommandInfo(BarCommand command, byte [] idl, BarCommandOptions options = default(BarCommandOptions), int index = 0, CommandReturnType returnType = CommandReturnType.None) {
            this.Command    = command;
            this.IDL        = idl;
            this.Options    = options;
            this.Int        = index;
            this.ReturnType = returnType;
        }
        public CommandInfo(BarCommand command, IList<byte[]> idls, BarCommandOptions options) {
            this.Command = command;
            // Copies the caller's list, so later changes to it don't affect this command; the byte
            // arrays themselves are shared.
            this.IDLs = new List<byte[]>(idls);
            this.Options = options;
        }
        public CommandInfo(BarCommand command, int index, BarCommandOptions options = default(BarCommandOptions)) {
            this.Command = command;
            this.Int = index;
            this.Options = options;
        }
        public CommandInfo(BarCommand command, TargetView targetView) {
            this.Command = command;
            this.TargetView = targetView;
        }
        public CommandInfo(BarCommand command, BarCommandArg arg, BarCommandOptions options = default(BarCommandOptions)) {
            this.Command    = command;
            // The enum argument is stored in Int as its numeric value.
            this.Int        = (int)arg;
            this.Options    = options;
        }
        public CommandInfo(BarCommand command, QTabItem tab) {
            this.Command    = command;
            this.Tab        = tab;
        }
        public void CopyDataToBase(CommandInfoBase infoBase) {
            // Copies back all seven return slots whatever ReturnType is, so MakeReturnValue on the
            // base object sees the same result as here.
            infoBase.ReturnInt32          = ReturnInt32;
            infoBase.ReturnBoolean        = ReturnBoolean;
            infoBase.ReturnString         = ReturnString;
            infoBase.ReturnInt32Array     = ReturnInt32Array;
            infoBase.ReturnStringArray    = ReturnStringArray;
            infoBase.ReturnByteArray      = ReturnByteArray;
            infoBase.ReturnObject         = ReturnObject;
        }

        /// <summary>
        /// None of the constructors here set this; it stays null until it is assigned.
        /// </summary>
        public List<ShellItem> ShellItems { get; set; }
    }
    /// <summary>
    /// Flags passed along during a refresh; only the rebar flag is set at construction.
    /// </summary>
    internal sealed class RefreshProcessInfo {
        public bool ReBarBackgroundColorTurnedOff;
        public bool MenuRendererChanged;
        public RefreshProcessInfo(bool fReBarBackgroundColorTurnedOff) {
            this.ReBarBackgroundColorTurnedOff = fReBarBackgroundColorTurnedOff;
        }
    }
    /// <summary>
    /// Describes one plugin event. Each constructor fills only the fields that apply to its event
    /// kind, and the rest keep their defaults; only TargetView can be set after construction.
    /// </summary>
    internal sealed class PluginEventInfo {
        public PluginEvents PluginEvents { get; private set; }
        public int Index { get; private set; }
        public byte[] IDL { get; private set; }
        public string Path { get; private set; }
        public QTPlugin.ExplorerWindowActions ExplorerWindowActions { get; private set; }
        public Keys Keys { get; private set; }
        public bool Repeat { get; private set; }
        public PluginEventInfo(PluginEvents pluginEvents, QTPlugin.IPluginClient instance = null) {
            PluginEvents = pluginEvents;
            Instance = instance;
        }
        public PluginEventInfo(PluginEvents pluginEvents, int index, byte[] idl, string path) {
            PluginEvents = pluginEvents;
            Index = index;
            IDL = idl;
            Path = path;
        }
        public PluginEventInfo(PluginEvents pluginEvents, QTPlugin.ExplorerWindowActions windowAction) {
            PluginEvents = pluginEvents;
            ExplorerWindowActions = windowAction;
        }
        public PluginEventInfo(PluginEvents pluginEvents, Keys keyData, int index, bool fRepeat, QTPlugin.IPluginClient clientInstance) {
            PluginEvents = pluginEvents;
            Keys = keyData;
            Index = index;
            Repeat = fRepeat;
            Instance = clientInstance;
        }

        public QTPlugin.IPluginClient Instance { get; private set; }
        public TargetView TargetView { get; set; }
    }
}
