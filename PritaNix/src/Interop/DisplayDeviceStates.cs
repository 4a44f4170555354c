/*
 * State bits for a display device.
 */
namespace PritaNix.Interop {
    using System;

    [Flags]
    internal enum DisplayDeviceStates : int {
        DISPLAY_DEVICE_ATTACHED_TO_DESKTOP = 0x00000001,
        DISPLAY_DEVICE_MULTI_DRIVER = 0x00000002,
        DISPLAY_DEVICE_PRIMARY_DEVICE = 0x00000004,
        DISPLAY_DEVICE_MIRRORING_DRIVER = 0x00000008,
        DISPLAY_DEVICE_VGA_COMPATIBLE = 0x00000010,
        DISPLAY_DEVICE_REMOVABLE = 0x00000020,
        DISPLAY_DEVICE_MODESPRUNED = 0x08000000,
        DISPLAY_DEVICE_REMOTE = 0x04000000,
        DISPLAY_DEVICE_DISCONNECT = 0x02000000,
        DISPLAY_DEVICE_TS_COMPATIBLE = 0x00200000,
        DISPLAY_DEVICE_UNSAFE_MODES_ON = 0x00080000,
        /// <summary>
        /// ACTIVE and ATTACHED reuse 0x1 and 0x2, the values of ATTACHED_TO_DESKTOP and
        /// MULTI_DRIVER, so a set bit matches both names and ToString may print either one.
        /// </summary>
        DISPLAY_DEVICE_ACTIVE = 0x00000001,
        DISPLAY_DEVICE_ATTACHED = 0x00000002,
    }
}
