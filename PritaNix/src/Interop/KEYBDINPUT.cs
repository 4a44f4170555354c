/*
 * Keyboard event for SendInput. KEYEVENTF_KEYUP in dwFlags makes it a key release; without that
 * flag it is a press.
 */
namespace PritaNix.Interop {
    using System;

    internal struct KEYBDINPUT {
        public const uint KEYEVENTF_KEYUP = 0x2;

        public short wVk;
        public short wScan;
        public uint dwFlags;
        public uint time;
        public IntPtr dwExtraInfo;
    }
}
