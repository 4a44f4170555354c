using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// A monitor as the option dialog lists it for the fixed full-screen preview: its shown name
    /// and its device ID (the one saved in Config.PreviewFullScreenMonitorID).
    /// </summary>
    internal sealed class DisplayMonitor {
        public DisplayMonitor(string name, string deviceID) {
            Name = name;
            DeviceID = deviceID;
        }

        public string Name { get; private set; }
        public string DeviceID { get; private set; }

        /// <summary>
        /// The bounds of the screen whose adapter shows the monitor of the ID; false when no
        /// monitor attached to the desktop has it.
        /// </summary>
        public static bool GetRectangleFromDeviceID(string deviceID, out Rectangle bounds, out bool fPrimary) {
            var adapter = new DISPLAY_DEVICE();
            adapter.cb = Marshal.SizeOf(adapter);
            for(int i = 0; PInvoke.EnumDisplayDevices(null, i, ref adapter, 0); i++) {
                var monitor = new DISPLAY_DEVICE();
                monitor.cb = Marshal.SizeOf(monitor);
                for(int j = 0; PInvoke.EnumDisplayDevices(adapter.DeviceName, j, ref monitor, 0); j++) {
                    if(monitor.DeviceID == deviceID && monitor.StateFlags.HasFlag(DisplayDeviceStates.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP)) {
                        Screen screen = Screen.AllScreens.FirstOrDefault(s => s.DeviceName == adapter.DeviceName);
                        if(screen != null) {
                            bounds = screen.Bounds;
                            fPrimary = screen.Primary;
                            return true;
                        }
                    }
                }
            }
            bounds = Rectangle.Empty;
            fPrimary = false;
            return false;
        }
    }
}
