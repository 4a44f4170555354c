/*
 * Performs one-time startup in its static constructor, which DoIt triggers just by being called.
 * Logging handlers for thread, domain and unobserved task exceptions are attached in every
 * process. Everything after them runs only in the process named "explorer": install check,
 * configuration, message loops and listener window, persisted settings, then each manager in
 * sequence, the desktop tool and an optional update check. An exception at any step is logged and
 * skips the remaining steps, and Config.Installed is set to true only after all of them succeed.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
    static internal class Initializer {
        static Initializer() {
            ProcessName = Process.GetCurrentProcess().ProcessName;

            try {
                Application.ThreadException += Application_ThreadException;
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
                // The name comparison is case-sensitive and ignores the file extension.
                if(ProcessName != "explorer") {
                    return;
                }
                // Runs before Config.Initialize so that the Installed and UserFirstLoad flags it
                // sets are available.
                CheckInstall();

                Config.Initialize(false);
                Config.InitializeUserInstallation();

                QUIAutomation.StartMessageLoop();
                BackgroundThreadInvoker.StartMessageLoop();

                MessageListenerWindow.CreateListenerWindow();
                scriptingServer = new ScriptingRemoteServer();

                Graphic.InitializeImageList();

                // Persisted values are loaded before the managers below are initialized.
                LoadSettings();

                StringResources.Initialize();
                GroupManager.Initialize(true, true);
                RecentTabManager.Initialize(Config.Bool(Scts.RecentTabPerSession) && QEnvironment.IsShellProcess, false, false);
                LauncherManager.Initialize(true);
                RecentFileManager.Initialize(Config.Bool(Scts.RecentFilePerSession) && QEnvironment.IsShellProcess, false, false);
                PluginManager.Initialize();
                ViewColorManager.Initialize();
                QEnvironment.RefreshShellStateValues();
                DriveMonitor.Initialize();
                CommandButtonManager.Initialize();
                UserEvents.Initialize();
                // The desktop tool reads the managers above.
                DesktopTool.EnableDesktopTool(false);
                if(Config.Bool(Scts.CheckUpdate)) {
                    UpdateChecker.Check(false, Config.Bool(Scts.CheckUpdateNoBeta));
                }
                Config.Installed = true;
            }
            catch(Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex, null);
            }
        }

        public static void LoadSettings() {
            try {
                // CreateSubKey opens the user key, creating it if absent, so settings can be read
                // on a first run.
                using(RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Zenrabex\EvbeTec")) {
                    if(key != null) {
                        Config.LoadPersistentValues(new PersistenceReader(key));
                    }
                }
                using(RegistryKey envKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer")) {
                    if(envKey != null) {
                        // The second argument is the default used when Explorer has no such value.
                        QEnvironment.NTFSCompressionColor = RegistryUtil.GetInt32(envKey, "AltColor", 0xff0000);
                        QEnvironment.NTFSEncryptionColor = RegistryUtil.GetInt32(envKey, "AltEncryptionColor", 0x0d9213);
                    }
                }
            }
            catch(Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex, "Initializer.LoadSettings");
            }
        }

        public static void DoIt() {
            // とりあえず自分自身をロードしておく目的。
        }

        public static string ProcessName { get; }

        // Held for the life of the process: it publishes the scripting provider to scripts.
        private static ScriptingRemoteServer scriptingServer;

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e) {
            DebugUtil.AppendToCriticalExceptionLog(e.Exception, "ThreadException,  tid:" + PInvoke.GetCurrentThreadId().ToHexString());
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
            DebugUtil.AppendToCriticalExceptionLog((Exception)e.ExceptionObject, "UnhandledException, Terminating: " + e.IsTerminating.ToString());
        }

        private static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e) {
            DebugUtil.AppendToCriticalExceptionLog(e.Exception, "Initializer.TaskScheduler_UnobservedTaskException");
            // The exception is marked observed after logging so it does not escalate further.
            e.SetObserved();
        }

        private static void CheckInstall() {
            try {
                using(var key = RegistryUtil.OpenUserRoot(false)) {
                    if(key != null) {
                        // The install is treated as present exactly when a "Config" value exists
                        // under the user root key.
                        Config.Installed = key.GetValue("Config") != null;
                    }
                }
                if(!Config.Installed) {
                    using(var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Zenrabex\EvbeTec")) {
                        // A first load is assumed when the machine-wide "Update" value reads as 0,
                        // which is also the default passed when it is missing.
                        Config.UserFirstLoad = RegistryUtil.GetValueSafe<int>(key, "Update", 0) == 0;
                    }
                }
                ShellExtHelper.InstallDesktopToolEnabler();
            }
            catch {
            }
        }
    }
}
