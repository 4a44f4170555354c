using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// DPI of the system, of windows and of monitors. Scaling is the DPI divided by DefaultDpi,
    /// so 144 DPI gives 1.5.
    /// </summary>
    internal static class DpiManager {
        public const int DefaultDpi = 96;
        private const int MONITOR_DEFAULTTONEAREST = 2;
        private const int MDT_EFFECTIVE_DPI = 0;
        private static int systemDpi;

        [DllImport("user32.dll", EntryPoint = "GetDpiForWindow")]
        private static extern int GetDpiForWindowNative(IntPtr hwnd);
        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(Point pt, int dwFlags);
        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr hmonitor, int dpiType, out int dpiX, out int dpiY);

        public static int SystemDpi {
            get {
                if(systemDpi == 0) {
                    using(Graphics g = Graphics.FromHwnd(IntPtr.Zero)) {
                        systemDpi = (int)g.DpiX;
                    }
                }
                return systemDpi;
            }
        }

        public static float SystemScaling {
            get { return SystemDpi / (float)DefaultDpi; }
        }

        /// <summary>
        /// Windows 8.1 (6.3) and later tell each monitor's DPI and report DPI changes per window.
        /// </summary>
        public static bool PerMonitorDpiIsSupported {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version(6, 3); }
        }

        /// <summary>
        /// A window that reports no DPI (0, as for an invalid handle or before Windows 10) gets the
        /// system DPI.
        /// </summary>
        public static int GetDpiForWindow(IntPtr hwnd) {
            int dpi = 0;
            if(hwnd != IntPtr.Zero && PerMonitorDpiIsSupported && Environment.OSVersion.Version >= new Version(10, 0, 14393)) {
                dpi = GetDpiForWindowNative(hwnd);
            }
            return dpi > 0 ? dpi : SystemDpi;
        }

        /// <summary>
        /// A control without a window handle has the system DPI; no handle is created here.
        /// </summary>
        public static int GetDpiForControl(Control control) {
            return control != null && control.IsHandleCreated ? GetDpiForWindow(control.Handle) : SystemDpi;
        }

        public static float GetScalingForWindow(IntPtr hwnd) {
            return GetDpiForWindow(hwnd) / (float)DefaultDpi;
        }

        public static float GetScalingForWindow(Control control) {
            return GetDpiForControl(control) / (float)DefaultDpi;
        }

        /// <summary>
        /// The effective DPI of the monitor nearest to the point (screen coordinates).
        /// </summary>
        public static int GetDpiFromPoint(Point pnt) {
            if(PerMonitorDpiIsSupported) {
                IntPtr hMonitor = MonitorFromPoint(pnt, MONITOR_DEFAULTTONEAREST);
                int dpiX, dpiY;
                if(hMonitor != IntPtr.Zero && GetDpiForMonitor(hMonitor, MDT_EFFECTIVE_DPI, out dpiX, out dpiY) == 0 && dpiX > 0) {
                    return dpiX;
                }
            }
            return SystemDpi;
        }

        public static float GetScalingFromPoint(Point pnt) {
            return GetDpiFromPoint(pnt) / (float)DefaultDpi;
        }
    }
}
