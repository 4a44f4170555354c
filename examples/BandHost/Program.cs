using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BandObjectLib;
using PritaNix;
using PritaNix.Interop;

namespace BandHost {
    /// <summary>
    /// Does the file manager's part for PritaNix.dll: registers its COM classes as regasm calls their
    /// register functions, loads each band the file manager loads into its own place in one window
    /// with a site, and opens the option dialog and the command editor from their entry points.
    /// </summary>
    static class Program {
        static readonly Type[] bandTypes = {
            typeof(QCommandBar), typeof(QCommandBar2nd), typeof(QCommandBarVertical), typeof(QTVersatileBar),
            typeof(QTVersatileBarVertical), typeof(QSecondViewBar), typeof(QThirdViewBar) };

        [STAThread]
        static void Main() {
            Register(typeof(BandObject).Assembly);
            Application.EnableVisualStyles();
            var form = new Form { Text = "BandHost", Size = new Size(1000, 700) };
            form.Shown += (s, e) => {
                BandObject[] bands = bandTypes.Select(type => LoadBand(form, type)).ToArray();
                Step("option dialog", () => InstanceManager.ExplorerManagerFromHandle(InstanceManager.ExplorerManagers().First()).OpenOptionDialog());
                // Modal: opened once the window and the option dialog have been painted.
                form.BeginInvoke(new Action(() => Step("command editor", () => ((ICommandControlOwner)bands[0]).CommandControl.CreateNewItem())));
            };
            Application.Run(form);
        }

        /// <summary>
        /// As RegistrationServices does: for each registrable class, the first register function found
        /// from the class up its bases is called with the class.
        /// </summary>
        static void Register(Assembly assembly) {
            Type[] types;
            try {
                types = assembly.GetTypes();
            }
            catch(ReflectionTypeLoadException ex) {
                // Under Mono, classes built on WPF don't load.
                Console.WriteLine("register: " + ex.LoaderExceptions.Length + " classes don't load: " + ex.LoaderExceptions[0].Message);
                types = ex.Types.Where(t => t != null).ToArray();
            }
            foreach(Type type in types.Where(t => t.IsPublic && t.IsClass && !t.IsAbstract && ((t.GetCustomAttribute<ComVisibleAttribute>() ?? assembly.GetCustomAttribute<ComVisibleAttribute>())?.Value ?? true) && t.GetConstructor(Type.EmptyTypes) != null)) {
                for(Type declaring = type; declaring != null; declaring = declaring.BaseType) {
                    MethodInfo register = declaring.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.IsDefined(typeof(ComRegisterFunctionAttribute), false));
                    if(register != null) {
                        Step("register " + type.Name + " by " + declaring.Name, () => register.Invoke(null, new object[] { type }));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// As the file manager loads a band: creates it, hands it a site in the window, places its
        /// window in a place of its own there and shows it.
        /// </summary>
        internal static BandObject LoadBand(Form form, Type type) {
            bool vertical = type == typeof(QCommandBarVertical) || type == typeof(QTVersatileBarVertical) || type == typeof(QThirdViewBar);
            var rebar = new GroupBox { Name = type.Name, Text = type.Name, Dock = type == typeof(QSecondViewBar) ? DockStyle.Bottom : vertical ? DockStyle.Left : DockStyle.Top, Size = new Size(180, 80) };
            form.Controls.Add(rebar);
            BandObject band = null;
            Step(type.Name + ": create", () => band = (BandObject)Activator.CreateInstance(type));
            if(band == null) {
                return null;
            }
            Step(type.Name + ": SetSite", () => ((IObjectWithSite)band).SetSite(new BandSite(form)));
            Step(type.Name + ": show", () => {
                band.Dock = DockStyle.Fill;
                rebar.Controls.Add(band);
                band.ShowDW(true);
            });
            return band;
        }

        static void Step(string name, Action action) {
            try {
                action();
                Console.WriteLine(name + ": done");
            }
            catch(Exception ex) {
                Exception inner = ex.GetBaseException();
                Console.WriteLine(name + ": " + inner.GetType().Name + ": " + inner.Message + " " + inner.StackTrace?.Split('\n')[0].Trim());
            }
        }
    }

    /// <summary>
    /// The band's site: as in the file manager, whose bands' windows all lie under its one top window,
    /// its window is the host's window, so all bands share one window; its service provider hands out
    /// the window's shell browser.
    /// </summary>
    class BandSite : IOleWindow, _IServiceProvider {
        private readonly Control window;

        public BandSite(Control window) {
            this.window = window;
        }

        public int GetWindow(out IntPtr phwnd) {
            phwnd = window.Handle;
            return 0;
        }

        public int ContextSensitiveHelp(bool fEnterMode) {
            return unchecked((int)0x80004001); // E_NOTIMPL
        }

        public int QueryService(Guid guidService, Guid riid, out object ppvObject) {
            ppvObject = guidService == COMGUIDS.SID_SShellBrowser && riid == COMGUIDS.IID_IShellBrowser ? new ShellBrowser(window) : null;
            return ppvObject != null ? 0 : unchecked((int)0x80004002); // E_NOINTERFACE
        }
    }

    /// <summary>
    /// A plain stand-in for the file manager's shell browser: a browser with no folder open. It
    /// accepts what a browser just takes, and has no view, menu or folder to give.
    /// </summary>
    class ShellBrowser : IShellBrowser {
        private const int S_OK = 0, E_NOTIMPL = unchecked((int)0x80004001), E_FAIL = unchecked((int)0x80004005);
        private readonly Control window;

        public ShellBrowser(Control window) {
            this.window = window;
        }

        public int GetWindow(out IntPtr phwnd) {
            phwnd = window.Handle;
            return S_OK;
        }

        public int ContextSensitiveHelp(bool fEnterMode) => E_NOTIMPL;

        public int InsertMenusSB(IntPtr hmenuShared, IntPtr lpMenuWidths) => E_NOTIMPL;

        public int SetMenuSB(IntPtr hmenuShared, IntPtr holemenuRes, IntPtr hwndActiveObject) => S_OK;

        public int RemoveMenusSB(IntPtr hmenuShared) => S_OK;

        public int SetStatusTextSB(string pszStatusText) => S_OK;

        public int EnableModelessSB(bool fEnable) => S_OK;

        public int TranslateAcceleratorSB(ref MSG pmsg, ushort wID) => E_NOTIMPL;

        public int BrowseObject(IntPtr pidl, SBSP wFlags) => E_NOTIMPL;

        public int GetViewStateStream(int grfMode, out IntPtr ppStrm) {
            ppStrm = IntPtr.Zero;
            return E_NOTIMPL;
        }

        public int GetControlWindow(FCW id, out IntPtr phwnd) {
            phwnd = IntPtr.Zero;
            return E_NOTIMPL;
        }

        public int SendControlMsg(FCW id, int uMsg, IntPtr wParam, IntPtr lParam, out IntPtr pret) {
            pret = IntPtr.Zero;
            return E_NOTIMPL;
        }

        public int QueryActiveShellView(out IShellView ppshv) {
            ppshv = null;
            return E_FAIL;
        }

        public int OnViewWindowActive(IShellView pshv) => S_OK;

        public int SetToolbarItems(IntPtr lpButtons, int nButtons, int uFlags) => S_OK;
    }
}
