/*
 * Starts the program's subsystems once, from a static constructor, and skips all of them when the
 * host process is RegAsm. The steps run in a fixed order: configuration, the UI-automation and
 * background message loops, the listener window, images, persisted settings, and then the managers
 * for strings, groups, recent tabs, launchers, recent files, plugins, colors, drives and command
 * buttons. An exception stops the remaining steps and is written to the critical-exception log, so
 * it does not escape the type initializer.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace PritaNix {
    internal static class Initilalizer {
        static Initilalizer() {
            try {
                // A RegAsm process loads the assembly to register it, so none of the runtime
                // subsystems are started there.
                if(Process.GetCurrentProcess().ProcessName == "RegAsm") {
                    return;
                }
                // Hooked first so that faulted tasks from the initializers below are logged.
                TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
                Config.Initialize(false);
                UIAutomationThread.StartMessageLoop();
                BackgroundThreadInvoker.StartMessageLoop();
                MessageListenerWindow.CreateListenerWindow();    // this should after "BackgroundThreadInvoker.StartMessageLoop" (instanceHandleA)
                Graphic.InitializeImageList();
                LoadSettings();
                StringResources.Initialize();
                GroupManager.Initialize(true);
                RecentTabManager.Initialize(false, Config.Bool(Scts.RecentTabPerSession) && QEnvironment.IsShellProcess);
                LauncherManager.Initialize(true);
                RecentFileManager.Initialize(false, Config.Bool(Scts.RecentFilePerSession) && QEnvironment.IsShellProcess);
                PluginManager.Initialize();
                ViewColorManager.Initialize();
                QEnvironment.RefreshShellStateValues();
                DriveMonitor.Initialize();
                CommandButtonManager.Initialize();
            }
            catch(Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex, null);
            }
        }

        /// <summary>
        /// CreateSubKey creates the program's key if it is missing, so persisted values load even
        /// on a first run; the Explorer key is only opened, and it is skipped when absent.
        /// </summary>
        public static void LoadSettings() {
            using(RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"Software\Zenrabex\EvbeTec")) {
                if(rk != null) {
                    Config.LoadPersistentValues(new PersistenceReader(rk));
                }
            }

            // Shell
            using(RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer")) {
                if(rk != null) {
                    QEnvironment.NTFSCompressionColor = RegistryUtil.GetInt32(rk, "AltColor", 0xFF0000);
                    QEnvironment.NTFSEncryptionColor = RegistryUtil.GetInt32(rk, "AltEncryptionColor", 0x0D9213);
                }
            }
        }

        /// <summary>
        /// Calling it runs the static constructor if it has not run yet; later calls do nothing.
        /// </summary>
        public static void DoIt() { }
        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e) { }
        /// <summary>
        /// Logs the exception and marks it observed so the runtime does not escalate it when the
        /// task is finalized.
        /// </summary>
        private static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e) {
            DebugUtil.AppendToCriticalExceptionLog(e.Exception, null);
            e.SetObserved();
        }
    }
}
