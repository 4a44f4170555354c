using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// A monitor as the option dialog lists it: its name, and the device ID by which the
    /// full-screen preview finds it again.
    /// </summary>
    internal sealed class DisplayMonitor {
        public DisplayMonitor(string name, string deviceID) {
            Name = name;
            DeviceID = deviceID;
        }

        public string Name { get; private set; }
        public string DeviceID { get; private set; }

        public override string ToString() {
            return Name;
        }

        /// <summary>
        /// The bounds of the monitor whose device ID is deviceID, and whether it is the primary
        /// one; false when no monitor attached to the desktop has that ID now.
        /// </summary>
        public static bool GetRectangleFromDeviceID(string deviceID, out Rectangle bounds, out bool fPrimary) {
            bounds = Rectangle.Empty;
            fPrimary = false;
            DISPLAY_DEVICE d = new DISPLAY_DEVICE();
            d.cb = Marshal.SizeOf(d);
            int adapterNum = 0;
            while(PInvoke.EnumDisplayDevices(null, adapterNum++, ref d, 0)) {
                DISPLAY_DEVICE dd = new DISPLAY_DEVICE();
                dd.cb = Marshal.SizeOf(dd);
                int devNum = 0;
                while(PInvoke.EnumDisplayDevices(d.DeviceName, devNum++, ref dd, 0)) {
                    if(dd.DeviceID == deviceID && dd.StateFlags.HasFlag(DisplayDeviceStates.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP)) {
                        string adapterName = d.DeviceName;
                        Screen screen = Screen.AllScreens.FirstOrDefault(s => s.DeviceName.TrimEnd('\0') == adapterName);
                        if(screen != null) {
                            bounds = screen.Bounds;
                            fPrimary = screen.Primary;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
