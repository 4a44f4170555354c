namespace PritaNix.Interop {
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The Windows macros: words of a message parameter, HRESULT tests and resource ids.
    /// </summary>
    internal static class MCR {
        public const int S_OK = 0;
        public const int S_FALSE = 1;
        public const int E_UNEXPECTED = unchecked((int)0x8000FFFF);
        public const int E_FAIL = unchecked((int)0x80004005);

        public static bool SUCCEEDED(int hr) {
            return hr >= 0;
        }

        public static bool FAILED(int hr) {
            return hr < 0;
        }

        public static int MAKE_HRESULT(int severity, int facility, int code) {
            return (severity << 31) | (facility << 16) | (code & 0xFFFF);
        }

        public static int HRESULT_CODE(int hr) {
            return hr & 0xFFFF;
        }

        /// <summary>
        /// The low and high words are taken as signed values, so a wheel delta or a hit-test
        /// code below zero keeps its sign.
        /// </summary>
        public static int LOWORD(IntPtr value) {
            return (short)((long)value & 0xFFFF);
        }

        public static int LOWORD(long value) {
            return (short)(value & 0xFFFF);
        }

        public static int HIWORD(IntPtr value) {
            return (short)(((long)value >> 16) & 0xFFFF);
        }

        public static int HIWORD(long value) {
            return (short)((value >> 16) & 0xFFFF);
        }

        public static int MAKELONG(int low, int high) {
            return (low & 0xFFFF) | (high << 16);
        }

        public static IntPtr MAKELPARAM(int low, int high) {
            return (IntPtr)MAKELONG(low, high);
        }

        public static IntPtr MAKELPARAM(Point pt) {
            return MAKELPARAM(pt.X, pt.Y);
        }

        public static int GET_X_LPARAM(IntPtr lParam) {
            return LOWORD(lParam);
        }

        public static int GET_Y_LPARAM(IntPtr lParam) {
            return HIWORD(lParam);
        }

        public static Point GET_POINT_LPARAM(IntPtr lParam) {
            return new Point(GET_X_LPARAM(lParam), GET_Y_LPARAM(lParam));
        }

        /// <summary>
        /// The command of WM_APPCOMMAND, without the device bits (FAPPCOMMAND_MASK).
        /// </summary>
        public static int GET_APPCOMMAND_LPARAM(IntPtr lParam) {
            return (short)((((long)lParam >> 16) & 0xFFFF) & ~0xF000);
        }

        /// <summary>
        /// KF_REPEAT: bit 30 of a key message's lParam.
        /// </summary>
        public static bool KEYMESSAGEFLAGS_REPEAT(IntPtr lParam) {
            return ((long)lParam & 0x40000000) != 0;
        }

        public static Keys KEYSFROMWPARAM(IntPtr wParam) {
            return (Keys)(int)(long)wParam;
        }

        public static IntPtr MAKEINTRESOURCE(int id) {
            return (IntPtr)(ushort)id;
        }

        public static bool IS_INTRESOURCE(IntPtr value) {
            return ((ulong)(long)value >> 16) == 0;
        }
    }
}
