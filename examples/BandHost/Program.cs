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
        /// As the file manager loads a band: creates it, hands it a site whose window is the band's
        /// rebar, places its window there and shows it.
        /// </summary>
        static BandObject LoadBand(Form form, Type type) {
            bool vertical = type == typeof(QCommandBarVertical) || type == typeof(QTVersatileBarVertical) || type == typeof(QThirdViewBar);
            var rebar = new GroupBox { Name = type.Name, Text = type.Name, Dock = type == typeof(QSecondViewBar) ? DockStyle.Bottom : vertical ? DockStyle.Left : DockStyle.Top, Size = new Size(180, 80) };
            form.Controls.Add(rebar);
            BandObject band = null;
            Step(type.Name + ": create", () => band = (BandObject)Activator.CreateInstance(type));
            if(band == null) {
                return null;
            }
            Step(type.Name + ": SetSite", () => ((IObjectWithSite)band).SetSite(new BandSite(rebar)));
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
    /// The band's site: its window is the rebar; it offers no shell browser, which is the file
    /// manager's own.
    /// </summary>
    class BandSite : IOleWindow, _IServiceProvider {
        private readonly Control rebar;

        public BandSite(Control rebar) {
            this.rebar = rebar;
        }

        public int GetWindow(out IntPtr phwnd) {
            phwnd = rebar.Handle;
            return 0;
        }

        public int ContextSensitiveHelp(bool fEnterMode) {
            return unchecked((int)0x80004001); // E_NOTIMPL
        }

        public int QueryService(Guid guidService, Guid riid, out object ppvObject) {
            ppvObject = null;
            return unchecked((int)0x80004002); // E_NOINTERFACE
        }
    }
}
