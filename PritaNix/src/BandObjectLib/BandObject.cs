global using BandObjectLib;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Microsoft.Win32;
using PritaNix;
using PritaNix.Interop;

namespace BandObjectLib {
    /// <summary>
    /// The base of the bars the file manager hosts: a deskband whose site is the window's rebar.
    /// Setting the site attaches the bar to its window (hwndRebar, hwndExplorer) and calls
    /// OnExplorerAttached.
    /// </summary>
    public class BandObject : UserControl, IDeskBand, IObjectWithSite, IInputObject, IPersistStream {
        protected internal IntPtr hwndExplorer;
        protected internal IntPtr hwndRebar;
        protected object bandObjectSite;
        protected bool fShownDW;
        private static bool? fHostedNotByExplorer;

        /// <summary>
        /// The band's minimum and maximum size told to the rebar in GetBandInfo; -1 is no limit.
        /// </summary>
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; } = new Size(-1, -1);

        /// <summary>
        /// True while the host keeps the bar hidden (an auto-hide bar shrunk away); a height set
        /// meanwhile goes to RestoreHeight and is applied when the bar is shown again.
        /// </summary>
        public bool Shrunken {
            get { return !fShownDW; }
        }

        public int RestoreHeight { get; set; }

        /// <summary>
        /// Asks the rebar to query the band info again, so a changed MinSize or MaxSize takes effect.
        /// </summary>
        public void RefreshRebar() {
            var target = bandObjectSite as IOleCommandTarget;
            if(target != null) {
                Guid guid = COMGUIDS.CGID_DeskBand;
                target.Exec(ref guid, 0 /* DBID_BANDINFOCHANGED */, 0 /* OLECMDEXECOPT_DODEFAULT */, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// True in any process but the file manager's, e.g. when a dialog hosts the bar.
        /// </summary>
        public static bool HostedNotByExplorer {
            get {
                if(fHostedNotByExplorer == null) {
                    using(var process = Process.GetCurrentProcess()) {
                        fHostedNotByExplorer = !String.Equals(process.ProcessName, "explorer", StringComparison.OrdinalIgnoreCase);
                    }
                }
                return fHostedNotByExplorer.Value;
            }
        }

        /// <summary>
        /// Vertical explorer bars and bottom bars say so; their band site is a base bar, not the
        /// rebar of the toolbars.
        /// </summary>
        protected virtual bool IsExplorerBar {
            get { return false; }
        }

        /// <summary>
        /// Called once the site is set and hwndRebar and hwndExplorer are known; the bars register
        /// with their window here.
        /// </summary>
        protected virtual void OnExplorerAttached() {
        }

        internal virtual void RefreshThemeColors() {
            Invalidate(true);
        }

        /// <summary>
        /// Paints the rebar's own band background instead of the bar's colour.
        /// </summary>
        protected void PaintBackground(PaintEventArgs e) {
            if(VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.Rebar.Band.Normal)) {
                new VisualStyleRenderer(VisualStyleElement.Rebar.Band.Normal).DrawBackground(e.Graphics, ClientRectangle);
            }
            else {
                e.Graphics.Clear(SystemColors.Control);
            }
        }

        protected override void OnGotFocus(EventArgs e) {
            base.OnGotFocus(e);
            var site = bandObjectSite as IInputObjectSite;
            if(site != null) {
                site.OnFocusChangeIS(this, true);
            }
        }

        #region IDeskBand
        public virtual int GetWindow(out IntPtr phwnd) {
            phwnd = Handle;
            return 0;
        }

        public virtual int ContextSensitiveHelp(bool fEnterMode) {
            return 0;
        }

        public virtual int ShowDW(bool fShow) {
            fShownDW = fShow;
            if(fShow && RestoreHeight > 0) {
                Height = RestoreHeight;
                RestoreHeight = 0;
            }
            Visible = fShow;
            return 0;
        }

        public virtual int CloseDW(uint dwReserved) {
            fShownDW = false;
            Dispose();
            return 0;
        }

        public virtual int ResizeBorderDW(IntPtr prcBorder, object punkToolbarSite, bool fReserved) {
            return unchecked((int)0x80004001); // E_NOTIMPL: a band has no border space
        }

        /// <summary>
        /// The bar's minimum and maximum size, no title and the host's background.
        /// </summary>
        public virtual int GetBandInfo(int dwBandID, uint dwViewMode, ref DESKBANDINFO dbi) {
            if((dbi.dwMask & DBIM.MINSIZE) != 0) {
                dbi.ptMinSize = new Point(MinSize.Width, MinSize.Height);
            }
            if((dbi.dwMask & DBIM.MAXSIZE) != 0) {
                dbi.ptMaxSize = new Point(MaxSize.Width, MaxSize.Height);
            }
            dbi.dwMask &= ~(DBIM.TITLE | DBIM.BKCOLOR);
            return 0;
        }
        #endregion

        #region IObjectWithSite
        public virtual int SetSite(object pUnkSite) {
            if(bandObjectSite != null && Marshal.IsComObject(bandObjectSite)) {
                Marshal.ReleaseComObject(bandObjectSite);
            }
            bandObjectSite = pUnkSite;
            var oleWindow = pUnkSite as IOleWindow;
            if(oleWindow != null) {
                oleWindow.GetWindow(out hwndRebar);
                IntPtr hwnd = hwndRebar, hwndParent;
                while((hwndParent = PInvoke.GetWindowLongPtr(hwnd, GWL.HWNDPARENT)) != IntPtr.Zero) {
                    hwnd = hwndParent;
                }
                hwndExplorer = hwnd;
                OnExplorerAttached();
            }
            return 0;
        }

        public virtual int GetSite(Guid riid, out IntPtr ppvSite) {
            ppvSite = IntPtr.Zero;
            if(bandObjectSite == null) {
                return unchecked((int)0x80004005); // E_FAIL
            }
            IntPtr punk = Marshal.GetIUnknownForObject(bandObjectSite);
            try {
                return Marshal.QueryInterface(punk, ref riid, out ppvSite);
            }
            finally {
                Marshal.Release(punk);
            }
        }
        #endregion

        #region IInputObject
        public virtual unsafe int UIActivateIO(bool fActivate, MSG* msg) {
            MSG m = msg != null ? *msg : default(MSG);
            return UIActivateIO(fActivate, ref m);
        }

        public virtual int UIActivateIO(bool fActivate, ref MSG msg) {
            if(fActivate) {
                Focus();
            }
            return 0;
        }

        public virtual int HasFocusIO() {
            return ContainsFocus ? 0 : 1;
        }

        public virtual int TranslateAcceleratorIO(ref MSG msg) {
            return 1; // S_FALSE: not handled
        }
        #endregion

        #region IPersistStream
        public virtual int GetClassID(out Guid pClassID) {
            pClassID = GetType().GUID;
            return 0;
        }

        public virtual int IsDirty() {
            return 1; // S_FALSE: nothing is kept in the stream
        }

        public virtual int LoadPS(IStream pStm) {
            return 0;
        }

        public virtual int SavePS(IStream pStm, bool fClearDirty) {
            return 0;
        }

        public virtual int GetSizeMax(out ulong pcbSize) {
            pcbSize = 0;
            return 0;
        }
        #endregion

        #region Registration
        /// <summary>
        /// A bar without its own registration is listed under its class name as a toolbar.
        /// </summary>
        [ComRegisterFunction]
        public static void Register(Type t) {
            string clsid = t.GUID.ToString("B");
            using(RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + clsid)) {
                key.SetValue(null, t.Name);
                key.SetValue("MenuText", t.Name);
                key.SetValue("HelpText", t.Name);
            }
            using(RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Toolbar")) {
                key.SetValue(clsid, t.Name);
            }
        }

        [ComUnregisterFunction]
        public static void Unregister(Type t) {
            string clsid = t.GUID.ToString("B");
            try {
                using(RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Toolbar")) {
                    key.DeleteValue(clsid, false);
                }
                using(RegistryKey key = Registry.ClassesRoot.OpenSubKey("CLSID", true)) {
                    key.DeleteSubKeyTree(clsid, false);
                }
            }
            catch { }
        }
        #endregion
    }
}
