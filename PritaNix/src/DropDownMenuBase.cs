using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The drop-down menu of the bars, drawn by the renderer of the chosen menu style. A menu that
    /// responds to modifier keys shows the Ctrl (and, with fEnableShiftKey, Shift) badge on its
    /// selected folder item; with fChangeImageSelected its navigation items show an arrow while
    /// selected.
    /// </summary>
    internal class DropDownMenuBase : ToolStripDropDownMenu, IToolStripWithRenderingOptions {
        private readonly bool fRespondModKeys;
        private readonly bool fEnableShiftKey;
        private readonly bool fChangeImageSelected;
        private Keys modifierKeys;

        public DropDownMenuBase(IContainer container) : this(container, false, false, false) {
        }

        public DropDownMenuBase(IContainer container, bool fRespondModKeys, bool fEnableShiftKey, bool fChangeImageSelected) {
            if(container != null) {
                container.Add(this);
            }
            this.fRespondModKeys = fRespondModKeys;
            this.fEnableShiftKey = fEnableShiftKey;
            this.fChangeImageSelected = fChangeImageSelected;
            Renderer = RendererProvider.Renderer;
        }

        public bool UsePrefix { get; set; }

        public bool ExpandTabs { get; set; }

        /// <summary>
        /// The opacity of the menu, 255 being opaque.
        /// </summary>
        public byte Alpha {
            get { return (byte)Math.Round(Opacity * 255); }
            set { Opacity = value / 255.0; }
        }

        public float Scaling {
            get { return IsHandleCreated ? DpiManager.GetScalingForWindow(Handle) : DpiManager.SystemScaling; }
        }

        public ToolStripItem GetSelectedItem() {
            return Items.Cast<ToolStripItem>().FirstOrDefault(item => item.Selected);
        }

        /// <summary>
        /// A history item of a navigation menu; the current location (image "current") is none.
        /// </summary>
        public static bool IsQmiNavigation(QMenuItem qmi) {
            DropDownMenuBase menu = qmi.Owner as DropDownMenuBase;
            return menu != null && menu.fChangeImageSelected && qmi.MenuItemArguments != null && qmi.ImageKey != IMAGEKEY.CURRENT;
        }

        /// <summary>
        /// Whether the item takes the held modifier key: a folder item of a menu that responds to
        /// modifier keys, and for Shift only a menu that enables it.
        /// </summary>
        public static bool IsQmiToRespond(QMenuItem qmi) {
            DropDownMenuBase menu = qmi.Owner as DropDownMenuBase;
            return menu != null && menu.fRespondModKeys && qmi.Target != MenuTarget.File && (menu.fEnableShiftKey || Control.ModifierKeys != Keys.Shift);
        }

        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            IDpiAwareObject renderer = Renderer as IDpiAwareObject;
            if(renderer != null) {
                renderer.NotifyDpiChanged(DpiManager.DefaultDpi, DpiManager.GetDpiForWindow(Handle));
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            IOverlayImageRenderer renderer = Renderer as IOverlayImageRenderer;
            if(renderer != null) {
                renderer.NotifyOnPaint(Control.ModifierKeys, this);
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// A change of the modifier keys repaints the menu, so the badge follows them.
        /// </summary>
        private void CheckModifierKeys() {
            if(fRespondModKeys && modifierKeys != Control.ModifierKeys) {
                modifierKeys = Control.ModifierKeys;
                Invalidate();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            CheckModifierKeys();
        }

        protected override void OnKeyUp(KeyEventArgs e) {
            base.OnKeyUp(e);
            CheckModifierKeys();
        }
    }
}
