using System;
using System.Diagnostics;
using System.Media;

namespace PritaNix {
    /// <summary>
    /// Starts the updater (EvbeTecUpdater.exe). The automatic check runs it with /checkonly, so
    /// it only speaks up when an update is found, and starts it minimized (the updater restores its
    /// window when it finds one); /nobeta leaves beta releases out.
    /// </summary>
    internal static class UpdateChecker {
        public static void Check(bool fManual, bool fNoBeta) {
            string arguments = (fManual ? string.Empty : "/checkonly ") + (fNoBeta ? "/nobeta" : string.Empty);
            try {
                Process.Start(new ProcessStartInfo(QEnvironment.EvbeTecUpdaterExePath, arguments.Trim()) { UseShellExecute = true, WindowStyle = fManual ? ProcessWindowStyle.Normal : ProcessWindowStyle.Minimized })?.Dispose();
            }
            catch(Exception) {
                if(fManual) {
                    SystemSounds.Hand.Play();
                }
            }
        }
    }
}
