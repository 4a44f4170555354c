/*
 * Starts the updater form as a single instance. A named mutex marks the first copy, and a later
 * launch instead brings the existing copy's window to the front and exits without showing a form.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace EvbeTecUpdater {
    internal static class Program {
        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        static extern bool AllowSetForegroundWindow(int dwProcessId);
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        private static void Main(String[] args) {
            using(var mutex = new Mutex(false, "EvbeTecUpdater")) {
                // A timeout of zero tests the mutex without waiting, so only the first process
                // gets true.
                if(mutex.WaitOne(0)) {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new DownloaderForm(args));
                } else {
                    // 現在のプロセスを取得
                    var current = Process.GetCurrentProcess();
                    // 現在のプロセス以外で同じ名前のプロセスを取得
                    foreach(var process in Process.GetProcessesByName(current.ProcessName)) {
                        // The first process with the same name but a different Id is taken as the
                        // running updater, and the loop returns after activating it.
                        if(process.Id != current.Id) {
                            // Passes a process ID to AllowSetForegroundWindow before asking the
                            // shell to activate that process's main window.
                            AllowSetForegroundWindow(process.Id);
                            SetForegroundWindow(process.MainWindowHandle);
                            return;
                        }
                    }
                }
            }
        }
    }
}
