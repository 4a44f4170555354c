/*
 * Declares Windows entry points from user32, gdi32, kernel32, ole32, shell32 and several smaller
 * libraries as static externs on one abstract class. Thin managed wrappers turn out parameters and
 * buffers into return values. Many functions come in overloads that differ only in how wParam,
 * lParam or a struct is marshaled, so a caller picks the overload whose types match the message
 * instead of packing pointers by hand. Private externs are reached only through their public
 * wrappers, which choose sizes, flags and defaults. The class holds no state, and every member is
 * static.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace PritaNix.Interop {
    /// <summary>
    /// The Windows functions the library calls, in the shapes its callers use, with the managed
    /// helpers built on them. QTUtility.PInvoke is the same class under its other name.
    /// </summary>
    internal abstract class PInvoke {
        /// <summary>
        /// Characters in a classic Win32 path buffer, terminating null included; used to size
        /// StringBuilder buffers for calls that return paths.
        /// </summary>
        public const int MAX_PATH = 260;
        public const int S_OK = 0;
        public const int WM_PAINT = 0x000F;
        public const int WM_COMMAND = 0x0111;
        public const int WM_MOUSEMOVE = 0x0200;
        /// <summary>
        /// Start of the range of message ids a program may define for its own windows; private
        /// messages are WM_APP plus an offset.
        /// </summary>
        public const int WM_APP = 0x8000;
        public const int LB_GETCARETINDEX = 0x019F;
        /// <summary>
        /// GMEM_MOVEABLE with GMEM_ZEROINIT. A moveable block has to be locked with GlobalLock
        /// before its memory can be used.
        /// </summary>
        public const uint GHND = 0x0042;
        /// <summary>
        /// Passed to SetErrorMode so the system shows no critical-error box, for instance when an
        /// empty drive is probed.
        /// </summary>
        public const int SEM_FAILCRITICALERRORS = 0x0001;

        /// <summary>
        /// Makes SendMessageTimeout return at once, without waiting out the timeout, when the
        /// target thread is judged hung.
        /// </summary>
        const uint SMTO_ABORTIFHUNG = 0x0002;
        /// <summary>
        /// Five seconds, in milliseconds.
        /// </summary>
        const int SENDMESSAGE_TIMEOUT = 5000;

        #region user32: windows

        /// <summary>
        /// A null lpszClass or lpszWindow matches any value. hwndChildAfter zero starts at the
        /// first child, so calling again with the last result walks every match.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll")]
        public static extern IntPtr GetFocus();

        /// <summary>
        /// Returns the window that had the focus before, or zero on failure.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// The system may refuse the change; AllowSetForegroundWindow below is how a process hands
        /// the right on to another process.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Kept private so that callers pass a window instead of a process id.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool AllowSetForegroundWindow(int dwProcessId);

        /// <summary>
        /// Lets the process that owns the window take the foreground.
        /// </summary>
        public static bool AllowSetForegroundWindow(IntPtr hWnd) {
            // The window's owning process is looked up first, so the permission goes to that whole
            // process, not to the one window.
            return AllowSetForegroundWindow(GetWindowProcessId(hWnd));
        }

        [DllImport("user32.dll")]
        public static extern IntPtr GetCapture();

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool IsChild(IntPtr hWndParent, IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool IsZoomed(IntPtr hWnd);

        /// <summary>
        /// Returns whether the window was visible before the call, not whether the call succeeded.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, SHOWWINDOW nCmdShow);

        /// <summary>
        /// hWndInsertAfter is ignored when uFlags carries the no-z-order flag; position and size
        /// are likewise ignored under their no-move and no-size flags.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, SWP uFlags);

        /// <summary>
        /// On success the system owns hRgn, so the caller must not delete it afterwards; passing
        /// zero removes the region.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool bRedraw);

        /// <summary>
        /// lpRect zero invalidates the whole client area. The repaint comes later with WM_PAINT,
        /// not during this call.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, bool bErase);

        [DllImport("user32.dll")]
        public static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, RDW flags);

        /// <summary>
        /// With cPoints 2 a RECT is mapped as its two corners. Zero for either window stands for
        /// screen coordinates.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int MapWindowPoints(IntPtr hWndFrom, IntPtr hWndTo, ref RECT lpPoints, int cPoints);

        /// <summary>
        /// With cPoints 1 one point is mapped. The result packs the horizontal offset in its low
        /// word and the vertical offset in its high word.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int MapWindowPoints(IntPtr hWndFrom, IntPtr hWndTo, ref Point lpPoints, int cPoints);

        /// <summary>
        /// Takes screen coordinates. System.Drawing.Point is two ints like POINT, so it passes by
        /// value unchanged.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr WindowFromPoint(Point Point);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDlgItem(IntPtr hDlg, int nIDDlgItem);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        /// <summary>
        /// The window's bounds in screen coordinates, or an empty rectangle when there is no such
        /// window.
        /// </summary>
        public static Rectangle GetWindowRect(IntPtr hWnd) {
            return GetWindowRect(hWnd, out RECT rc) ? rc.ToRectangle() : Rectangle.Empty;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        public static string GetWindowText(IntPtr hWnd) {
            // One more than the reported length leaves room for the terminating null, since
            // GetWindowText counts that null in nMaxCount. For a window with no text this gives a
            // buffer of 1 and an empty string.
            var sb = new StringBuilder(GetWindowTextLength(hWnd) + 1);
            GetWindowText(hWnd, sb, sb.Capacity);
            return sb.ToString();
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        /// <summary>
        /// The window's class name; class names are at most 256 characters.
        /// </summary>
        public static string GetClassName(IntPtr hWnd) {
            // Capacity 257 holds the longest class name plus its terminating null, and it is
            // passed as nMaxCount.
            var sb = new StringBuilder(257);
            GetClassName(hWnd, sb, sb.Capacity);
            return sb.ToString();
        }

        [DllImport("user32.dll")]
        static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        public static int GetWindowThreadID(IntPtr hWnd) {
            // The thread id is the return value; the process id out value is discarded.
            return GetWindowThreadProcessId(hWnd, out _);
        }

        public static int GetWindowProcessId(IntPtr hWnd) {
            // The thread id returned by the call is dropped, and only the process id is kept.
            GetWindowThreadProcessId(hWnd, out int pid);
            return pid;
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowLongW")]
        static extern IntPtr GetWindowLong32(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtrW")]
        static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongW")]
        static extern IntPtr SetWindowLong32(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW")]
        static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "GetClassLongW")]
        static extern IntPtr GetClassLong32(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "GetClassLongPtrW")]
        static extern IntPtr GetClassLongPtr64(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetClassLongW")]
        static extern IntPtr SetClassLong32(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetClassLongPtrW")]
        static extern IntPtr SetClassLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        // 32-bit Windows has only the Long forms; the Ptr forms are their 64-bit names.
        public static IntPtr GetWindowLongPtr(IntPtr hWnd, int nIndex) {
            // IntPtr.Size is 8 in a 64-bit process, where the Long forms would cut values to 32
            // bits; that matters for pointer values stored in window data.
            return IntPtr.Size == 8 ? GetWindowLongPtr64(hWnd, nIndex) : GetWindowLong32(hWnd, nIndex);
        }

        public static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong) {
            // Returns the previous value, so a result of zero can mean either a previous zero or a
            // failure.
            return IntPtr.Size == 8 ? SetWindowLongPtr64(hWnd, nIndex, dwNewLong) : SetWindowLong32(hWnd, nIndex, dwNewLong);
        }

        public static IntPtr GetClassLongPtr(IntPtr hWnd, int nIndex) {
            return IntPtr.Size == 8 ? GetClassLongPtr64(hWnd, nIndex) : GetClassLong32(hWnd, nIndex);
        }

        public static IntPtr SetClassLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong) {
            // Class data is shared, so a change through SetClassLongPtr affects every window of
            // the class.
            return IntPtr.Size == 8 ? SetClassLongPtr64(hWnd, nIndex, dwNewLong) : SetClassLong32(hWnd, nIndex, dwNewLong);
        }

        public static IntPtr Ptr_OP_AND(IntPtr ptr, IntPtr value) {
            // Both sides widen to long before the AND. For example, 0x16CF0000 AND 0x00C00000
            // gives 0x00C00000, which tests bits in a style read with GetWindowLongPtr.
            return (IntPtr)((long)ptr & (long)value);
        }

        public static IntPtr Ptr_OP_AND(IntPtr ptr, uint value) {
            // The uint mask is zero-extended, so in a 64-bit process the upper 32 bits of the
            // result are always cleared.
            return (IntPtr)((long)ptr & value);
        }

        public static IntPtr Ptr_OP_OR(IntPtr ptr, IntPtr value) {
            // Sets bits; for example, 0x10 OR 0x02 gives 0x12.
            return (IntPtr)((long)ptr | (long)value);
        }

        public static IntPtr Ptr_OP_OR(IntPtr ptr, uint value) {
            // The uint is zero-extended, so the upper half of a 64-bit value is left as it was.
            return (IntPtr)((long)ptr | value);
        }

        /// <summary>
        /// Works only on a window with the layered extended style. bAlpha 0 is fully transparent
        /// and 255 is opaque. crKey is a COLORREF treated as transparent only when the color-key
        /// flag is in dwFlags.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetLayeredWindowAttributes(IntPtr hwnd, int crKey, byte bAlpha, uint dwFlags);

        [DllImport("user32.dll")]
        public static extern bool GetLayeredWindowAttributes(IntPtr hwnd, out int pcrKey, out byte pbAlpha, out int pdwFlags);

        /// <summary>
        /// Takes the window's whole image from hdcSrc, with per-pixel alpha from the bitmap
        /// selected into that DC. Points and size go by reference because the native function takes
        /// pointers.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref Point pptDst, ref Size psize, IntPtr hdcSrc, ref Point pptSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);

        /// <summary>
        /// Visits top-level windows until the callback returns false. SetLastError is on, so a
        /// failure can be read with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool EnumWindows(EnumWndProc lpEnumFunc, IntPtr lParam);

        /// <summary>
        /// Takes an untyped pointer as lParam; the callback receives it unchanged, so it can point
        /// at a local the callback writes into.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern unsafe bool EnumWindows(EnumWndProc lpEnumFunc, void* lParam);

        /// <summary>
        /// Visits the descendants of child windows too, not only the direct children.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern unsafe bool EnumChildWindows(IntPtr hWndParent, EnumWndProcUnsafe lpEnumFunc, void* lParam);

        /// <summary>
        /// pgui.cbSize must hold the struct size before the call; idThread 0 means the foreground
        /// thread.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetGUIThreadInfo(int idThread, ref GUITHREADINFO pgui);

        /// <summary>
        /// lpsi.cbSize and fMask must be set before the call, and only the fields named in fMask
        /// are filled.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetScrollInfo(IntPtr hwnd, int nBar, ref SCROLLINFO lpsi);

        [DllImport("user32.dll")]
        public static extern int GetScrollPos(IntPtr hWnd, int nBar);

        /// <summary>
        /// cb must be set. iDevNum counts from zero, and the call returns false once past the last
        /// device, which ends an enumeration loop.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool EnumDisplayDevices(string lpDevice, int iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, int dwFlags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool EnumDisplaySettings(string lpszDeviceName, int iModeNum, ref DEVMODE lpDevMode);

        /// <summary>
        /// A result below zero, meaning the high bit is set, means the key is down at the moment of
        /// the call.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern short GetAsyncKeyState(Keys vKey);

        /// <summary>
        /// cbSize is the size of one INPUT, not of the array. The result counts the events
        /// inserted; a count below nInputs means input was blocked, for instance by a window at a
        /// higher integrity level.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern unsafe uint SendInput(uint nInputs, INPUT* pInputs, int cbSize);

        /// <summary>
        /// hInstance zero with a MAKEINTRESOURCE id loads a shared system cursor, which must not be
        /// destroyed.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr LoadCursor(IntPtr hInstance, IntPtr lpCursorName);

        [DllImport("user32.dll")]
        public static extern IntPtr SetCursor(IntPtr hCursor);

        /// <summary>
        /// Only for icons this process created, such as those from CreateIconIndirect,
        /// ImageList_GetIcon or SHGetFileInfo; not for shared icons.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// The bitmaps returned in piconinfo are new, and the caller frees both with DeleteObject.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetIconInfo(IntPtr hIcon, out ICONINFO piconinfo);

        /// <summary>
        /// The bitmaps are copied, so the caller still owns those in piconinfo; the new icon is
        /// freed with DestroyIcon.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr CreateIconIndirect(ref ICONINFO piconinfo);

        /// <summary>
        /// Every DC from GetDC or GetWindowDC goes back through ReleaseDC with the same window,
        /// from the same thread.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        /// <summary>
        /// Covers the whole window, frame included, with the origin at its top-left corner.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// lpchText is a raw pointer so the caller controls the buffer; cchText -1 means
        /// null-terminated. With a modifying format flag the text is written back, so the buffer
        /// must be writable and large enough.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int DrawTextExW(IntPtr hdc, IntPtr lpchText, int cchText, ref RECT lprc, int format, IntPtr lpdtp);

        /// <summary>
        /// Returns the same id for the same name in every process of the session, or zero on
        /// failure.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern uint RegisterClipboardFormat(string lpszFormat);

        #endregion

        #region user32: messages and hooks

        /// <summary>
        /// Blocks until the target window's thread has handled the message. When that thread hangs,
        /// the caller waits too; the timeout wrapper below gives up instead.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);

        /// <summary>
        /// Pointer overloads need an unsafe context. The caller pins or stack-allocates the data
        /// and passes its address.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern unsafe IntPtr SendMessage(IntPtr hWnd, int Msg, void* wParam, void* lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern unsafe IntPtr SendMessage(IntPtr hWnd, uint Msg, void* wParam, void* lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref RECT lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref Point lParam);

        /// <summary>
        /// Suits messages that only fill the point, such as LVM_GETITEMPOSITION or LVM_GETORIGIN;
        /// nothing is copied in.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, out POINT lParam);

        // uint message: C# cannot overload on ref against out alone.
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, ref POINT lParam);

        /// <summary>
        /// The ref struct overloads pass the address of memory in this process, so they reach only
        /// windows of this process.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref LVHITTESTINFO lParam);

        /// <summary>
        /// For LVM_GETITEM with LVIF.TEXT the caller supplies pszText and cchTextMax. The list view
        /// may point pszText at its own text instead, so the text is read from pszText after the
        /// call.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref LVITEM lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref LVBKIMAGE lParam);

        /// <summary>
        /// HDITEM.mask selects which fields HDM_GETITEM fills or HDM_SETITEM applies; wParam is the
        /// header item index.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref HDITEM lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern IntPtr SendMessageTimeout(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam, uint fuFlags, int uTimeout, out IntPtr lpdwResult);

        /// <summary>
        /// Sends and gives up when the receiving thread hangs or does not answer in time; the
        /// result is the message's result, zero when nothing answered.
        /// </summary>
        public static IntPtr SendMessageTimeout(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam) {
            // The function's own success value is dropped and only the message result comes back,
            // so callers read zero as no answer.
            SendMessageTimeout(hWnd, Msg, wParam, lParam, SMTO_ABORTIFHUNG, SENDMESSAGE_TIMEOUT, out IntPtr result);
            return result;
        }

        /// <summary>
        /// Queues the message and returns at once. Any pointer in wParam or lParam must stay valid
        /// until the target handles the message, so the caller's stack or pinned data is not fit to
        /// post.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr DefWindowProc(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// wRemoveMsg chooses whether the message leaves the queue, and filters 0 and 0 accept
        /// every message. Nonzero means a message was found.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern unsafe int PeekMessage(MSG* lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);

        /// <summary>
        /// Turns key messages into character messages posted to the queue; it has to come before
        /// DispatchMessage, or typed characters are never delivered.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool TranslateMessage(ref MSG lpMsg);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern unsafe IntPtr DispatchMessage(MSG* lpMsg);

        /// <summary>
        /// Returns WAIT_OBJECT_0 plus nCount when input named in dwWakeMask arrives rather than a
        /// handle being signaled. With nCount 0 it waits for messages alone.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int MsgWaitForMultipleObjects(int nCount, IntPtr[] pHandles, bool fWaitAll, int dwMilliseconds, int dwWakeMask);

        /// <summary>
        /// dwThreadId zero installs a global hook, which for most hook types needs hMod of a DLL.
        /// The caller must keep the HookProc delegate referenced while the hook is installed, or
        /// the collector can free it while the system still calls it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SetWindowsHookEx(HookType idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(IntPtr hhk);

        /// <summary>
        /// A hook procedure returns this result to pass the event on to later hooks; skipping the
        /// call keeps them from seeing it.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Turns a message seen by a GetMessage hook into WM_NULL, so its window never acts on it.
        /// </summary>
        public static unsafe void EatHookedMessage(MSG* pmsg) {
            // The write changes the message in place, so it has to happen inside the hook call
            // while the pointer is valid.
            pmsg->message = 0;
        }

        #endregion

        #region user32: menus

        /// <summary>
        /// Freed with DestroyMenu, unless attached to another menu or a window, which then owns it.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr CreatePopupMenu();

        /// <summary>
        /// Destroys its submenus as well.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool DestroyMenu(IntPtr hMenu);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr LoadMenu(IntPtr hInstance, IntPtr lpMenuName);

        /// <summary>
        /// Returns zero when the item at nPos opens no submenu. A submenu belongs to hMenu and is
        /// not destroyed on its own.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetSubMenu(IntPtr hMenu, int nPos);

        [DllImport("user32.dll")]
        public static extern int GetMenuItemCount(IntPtr hMenu);

        /// <summary>
        /// A zero lpString with cchMax 0 returns the length in characters without the null, so a
        /// buffer can be sized first.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetMenuString(IntPtr hMenu, int uIDItem, IntPtr lpString, int cchMax, int flags);

        /// <summary>
        /// uPosition is read as a command id or as a position, depending on BYCOMMAND or BYPOSITION
        /// in uFlags. With POPUP, uIDNewItem carries a submenu handle instead of an id, hence the
        /// IntPtr.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool InsertMenu(IntPtr hMenu, int uPosition, MenuFlags uFlags, IntPtr uIDNewItem, string lpNewItem);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool InsertMenu(IntPtr hMenu, int uPosition, MenuFlags uFlags, uint uIDNewItem, string lpNewItem);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool InsertMenu(IntPtr hMenu, int uPosition, uint uFlags, IntPtr uIDNewItem, string lpNewItem);

        /// <summary>
        /// Inserts an item whose command id is the popup menu command.
        /// </summary>
        public static bool InsertMenu(IntPtr hMenu, int uPosition, MenuFlags uFlags, PopupMenuCommand uIDNewItem, string lpNewItem) {
            // The enum goes to int and then to IntPtr, so its value becomes the item's command id.
            return InsertMenu(hMenu, uPosition, uFlags, (IntPtr)(int)uIDNewItem, lpNewItem);
        }

        /// <summary>
        /// The menu does not take the bitmaps over; they must outlive it and are then deleted by
        /// the caller.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetMenuItemBitmaps(IntPtr hMenu, int uPosition, MenuFlags uFlags, IntPtr hBitmapUnchecked, IntPtr hBitmapChecked);

        /// <summary>
        /// With the return-command flag in uFlags, the chosen id is returned, 0 when cancelled,
        /// instead of being sent to hWnd as WM_COMMAND.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint TrackPopupMenu(IntPtr hMenu, uint uFlags, int x, int y, int nReserved, IntPtr hWnd, IntPtr prcRect);

        #endregion

        #region gdi32

        /// <summary>
        /// Freed with DeleteDC, not ReleaseDC; hdc zero makes it compatible with the screen. A new
        /// memory DC holds a 1x1 monochrome bitmap until another bitmap is selected in.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        /// <summary>
        /// Pass the DC the memory DC was made from, not the memory DC itself, or the bitmap comes
        /// out monochrome.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int cx, int cy);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// Fails on an object that is still selected into a DC.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr ho);

        /// <summary>
        /// Returns the object it replaced. Selecting that object back before DeleteDC or
        /// DeleteObject frees each object from the DC so it can be deleted.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr h);

        /// <summary>
        /// color is a COLORREF, 0x00BBGGRR; the previous color is returned.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int SetTextColor(IntPtr hdc, int color);

        /// <summary>
        /// w and h are the width and height of the ellipse used for the corners. The region is
        /// freed with DeleteObject unless it has been handed to SetWindowRgn.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateRoundRectRgn(int x1, int y1, int x2, int y2, int w, int h);

        #endregion

        #region kernel32

        [DllImport("kernel32.dll")]
        public static extern int GetCurrentThreadId();

        [DllImport("kernel32.dll")]
        public static extern int GetCurrentProcessId();

        /// <summary>
        /// Takes a process handle, not a window.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int GetProcessId(IntPtr Process);

        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll")]
        public static extern void SetLastError(int dwErrCode);

        /// <summary>
        /// Returns the previous mode, which is passed back later to restore it; the mode applies to
        /// the whole process.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int SetErrorMode(int uMode);

        /// <summary>
        /// The root path needs a trailing backslash, as in C:\.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern DRIVETYPE GetDriveType(string lpRootPathName);

        /// <summary>
        /// Buffer sizes are in characters, and MAX_PATH + 1 is enough for either name.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern bool GetVolumeInformation(string lpRootPathName, StringBuilder lpVolumeNameBuffer, int nVolumeNameSize, out int lpVolumeSerialNumber, out int lpMaximumComponentLength, out int lpFileSystemFlags, StringBuilder lpFileSystemNameBuffer, int nFileSystemNameSize);

        /// <summary>
        /// Returns INVALID_HANDLE_VALUE, minus one, when nothing matches, not zero. A valid handle
        /// is closed with FindClose, not CloseHandle.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindFirstFile(string lpFileName, ref WIN32_FIND_DATA lpFindFileData);

        /// <summary>
        /// Returns zero when there are no more files.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int FindNextFile(IntPtr hFindFile, ref WIN32_FIND_DATA lpFindFileData);

        [DllImport("kernel32.dll")]
        public static extern bool FindClose(IntPtr hFindFile);

        /// <summary>
        /// Each successful load is balanced by one FreeLibrary.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr LoadLibraryEx(string lpLibFileName, IntPtr hFile, int dwFlags);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hLibModule);

        /// <summary>
        /// lpName and lpType take either MAKEINTRESOURCE ids or string pointers, so both are
        /// IntPtr.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindResource(IntPtr hModule, IntPtr lpName, IntPtr lpType);

        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadResource(IntPtr hModule, IntPtr hResInfo);

        /// <summary>
        /// Points into the loaded module, so it is never freed and stays valid only until
        /// FreeLibrary.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr LockResource(IntPtr hResData);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GlobalAlloc(uint uFlags, IntPtr dwBytes);

        /// <summary>
        /// A moveable, zero-filled block (GHND).
        /// </summary>
        public static IntPtr GlobalAlloc(int dwBytes) {
            return GlobalAlloc(GHND, (IntPtr)dwBytes);
        }

        /// <summary>
        /// Locks nest: each GlobalLock needs one GlobalUnlock.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        public static extern bool GlobalUnlock(IntPtr hMem);

        /// <summary>
        /// Returns zero on success and the handle on failure.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr GlobalFree(IntPtr hMem);

        #endregion

        #region ole32 and COM

        /// <summary>
        /// COM must be initialised on the calling thread. The object comes back as IUnknown, and
        /// casting it to the wanted interface queries for it.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int CoCreateInstance([In, MarshalAs(UnmanagedType.LPStruct)] Guid rclsid, IntPtr pUnkOuter, CLSCTX dwClsContext, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        /// <summary>
        /// Frees memory the shell hands back, such as ID lists; zero is allowed.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern void CoTaskMemFree(IntPtr pv);

        [DllImport("ole32.dll")]
        public static extern int OleGetClipboard(out ComTypes.IDataObject ppDataObj);

        /// <summary>
        /// Each window takes one drop target; registering again without RevokeDragDrop fails.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int RegisterDragDrop(IntPtr hwnd, _IDropTarget pDropTarget);

        [DllImport("ole32.dll")]
        public static extern int RevokeDragDrop(IntPtr hwnd);

        [DllImport("ole32.dll")]
        public static extern void ReleaseStgMedium(ref ComTypes.STGMEDIUM pmedium);

        /// <summary>
        /// Frees what the variant owns, such as the string from InitPropVariantFromString, and
        /// leaves it VT_EMPTY.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int PropVariantClear(ref PROPVARIANT pvar);

        /// <summary>
        /// As the inline function of propvarutil.h: a VT_LPWSTR variant holding a copy of the text,
        /// freed by PropVariantClear.
        /// </summary>
        public static bool InitPropVariantFromString(string psz, out PROPVARIANT ppropvar) {
            const ushort VT_LPWSTR = 31;
            // StringToCoTaskMemUni allocates with the COM task allocator, the one PropVariantClear
            // frees with. A null psz gives a zero pointer, so the method then returns false.
            ppropvar = new PROPVARIANT { vt = VT_LPWSTR, p = Marshal.StringToCoTaskMemUni(psz) };
            return ppropvar.p != IntPtr.Zero;
        }

        public static IntPtr AllocStructure<T>(T structure) where T : struct {
            // Sized by Marshal.SizeOf, the native size, which can differ from the managed size.
            IntPtr p = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(T)));
            // false because the new block holds no old data to free. The caller frees the block
            // with Marshal.FreeCoTaskMem, after Marshal.DestroyStructure if T holds marshaled
            // strings.
            Marshal.StructureToPtr(structure, p, false);
            return p;
        }

        public static T PtrToStructure<T>(IntPtr ptr) {
            // Copies the native data into a new managed value; later changes at ptr are not seen,
            // and ptr is still the caller's to free.
            return (T)Marshal.PtrToStructure(ptr, typeof(T));
        }

        /// <summary>
        /// Queries punk for its site interface and hands it punkSite; a null site detaches the
        /// object.
        /// </summary>
        [DllImport("shlwapi.dll")]
        public static extern int IUnknown_SetSite([MarshalAs(UnmanagedType.IUnknown)] object punk, [MarshalAs(UnmanagedType.IUnknown)] object punkSite);

        #endregion

        #region shell32: item ID lists and the namespace

        /// <summary>
        /// The copy is the caller's to free with CoTaskMemFree.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern IntPtr ILClone(IntPtr pidl);

        /// <summary>
        /// Returns a new list, pidl1 followed by pidl2. Both inputs stay the caller's, and the
        /// result is freed separately.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern IntPtr ILCombine(IntPtr pidl1, IntPtr pidl2);

        /// <summary>
        /// Returns a pointer inside pidl, not a copy, so it must not be freed and is valid only as
        /// long as pidl is.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern IntPtr ILFindLastID(IntPtr pidl);

        /// <summary>
        /// Size in bytes, including the two-byte terminator.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int ILGetSize(IntPtr pidl);

        /// <summary>
        /// fImmediate true accepts only a direct parent; false accepts any ancestor.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern bool ILIsParent(IntPtr pidl1, IntPtr pidl2, bool fImmediate);

        [DllImport("shell32.dll")]
        public static extern int SHGetDesktopFolder(out IShellFolder ppshf);

        /// <summary>
        /// ppidlLast points into pidl, as ILFindLastID does, so it is not freed on its own.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int SHBindToParent(IntPtr pidl, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IShellFolder ppv, out IntPtr ppidlLast);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        static extern int SHParseDisplayName(string pszName, IntPtr pbc, out IntPtr ppidl, uint sfgaoIn, out uint psfgaoOut);

        public static int SHParseDisplayName(string pszName, out IntPtr ppidl) {
            // No bind context and no attribute query.
            return SHParseDisplayName(pszName, IntPtr.Zero, out ppidl, 0, out _);
        }

        /// <summary>
        /// The ID list of the parsing name, or zero when the shell does not know it; the caller
        /// frees it with CoTaskMemFree.
        /// </summary>
        public static IntPtr SHParseDisplayName(string pszName) {
            return SHParseDisplayName(pszName, out IntPtr pidl) == S_OK ? pidl : IntPtr.Zero;
        }

        /// <summary>
        /// dwFlags 0 asks for the default behavior and hToken zero for the current user; the list
        /// is freed with CoTaskMemFree.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int SHGetKnownFolderIDList([In, MarshalAs(UnmanagedType.LPStruct)] Guid rfid, int dwFlags, IntPtr hToken, out IntPtr ppidl);

        [DllImport("shell32.dll")]
        static extern int SHCreateItemFromIDList(IntPtr pidl, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IShellItem ppv);

        public static int SHCreateItemFromIDList(IntPtr pidl, out IShellItem ppv) {
            // Passes COMGUIDS.IID_IShellItem as riid, so the result is typed as IShellItem.
            return SHCreateItemFromIDList(pidl, COMGUIDS.IID_IShellItem, out ppv);
        }

        [DllImport("shell32.dll")]
        public static extern int SHCreateShellItemArrayFromIDLists(int cidl, IntPtr[] rgpidl, out IShellItemArray ppsiItemArray);

        [DllImport("shell32.dll")]
        public static extern int SHCreateShellItemArrayFromDataObject(ComTypes.IDataObject pdo, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        /// <summary>
        /// As the inline function of shobjidl.h: a new ShellLibrary object.
        /// </summary>
        public static int SHCreateLibrary(out IShellLibrary ppv) {
            int hr = CoCreateInstance(COMGUIDS.CLSID_ShellLibrary, IntPtr.Zero, CLSCTX.INPROC_SERVER, COMGUIDS.IID_IShellLibrary, out object obj);
            // as leaves ppv null when creation failed, and also when the object lacks the
            // interface while hr is still S_OK, so callers check both.
            ppv = obj as IShellLibrary;
            return hr;
        }

        [DllImport("shell32.dll")]
        public static extern int SHGetPropertyStoreForWindow(IntPtr hwnd, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        /// <summary>
        /// cbFileInfo is the native size of SHFILEINFO. An icon from an icon flag must be freed
        /// with DestroyIcon. What the return value means depends on the flags: an image list handle
        /// for system-index requests, otherwise nonzero for success.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, int cbFileInfo, SHGFI uFlags);

        /// <summary>
        /// Needs the PIDL flag in uFlags so the pointer is read as an ID list.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, ref SHFILEINFO psfi, int cbFileInfo, SHGFI uFlags);

        /// <summary>
        /// ppvObj is a raw interface pointer for riid; the same pointer also serves as an image
        /// list handle for ImageList_GetIcon.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int SHGetImageList(SHIL iImageList, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppvObj);

        [DllImport("shell32.dll")]
        public static extern int SHGetStockIconInfo(SHSTOCKICONID siid, int uFlags, ref SHSTOCKICONINFO psii);

        /// <summary>
        /// cbSize must be set. A process handle returned in the struct is closed by the caller with
        /// CloseHandle.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

        /// <summary>
        /// A null root path empties the bin on every drive.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern int SHEmptyRecycleBin(IntPtr hwnd, string pszRootPath, int dwFlags);

        /// <summary>
        /// Runs a modal drag loop and returns after the drop or cancel, with the effect performed
        /// in pdwEffect; a null pdsrc lets the shell supply a drop source.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int SHDoDragDrop(IntPtr hwnd, ComTypes.IDataObject pdata, [MarshalAs(UnmanagedType.IUnknown)] object pdsrc, DragDropEffects dwEffect, out DragDropEffects pdwEffect);

        /// <summary>
        /// iFile 0xFFFFFFFF returns the file count. A null buffer returns the needed length in
        /// characters, without the null.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern uint DragQueryFile(IntPtr hDrop, uint iFile, StringBuilder lpszFile, int cch);

        #endregion

        #region shlwapi, propsys, comctl32, uxtheme, imm32, winmm

        /// <summary>
        /// Compares runs of digits by value, ignoring case, so file2 sorts before file10.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);

        /// <summary>
        /// Frees a string that pstr owns, so the STRRET must not be used afterwards; pidl is needed
        /// when the text is stored as an offset into it.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrRetToBuf(ref STRRET pstr, IntPtr pidl, StringBuilder pszBuf, int cchBuf);

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int SHLoadIndirectString(string pszSource, StringBuilder pszOutBuf, int cchOutBuf, IntPtr ppvReserved);

        /// <summary>
        /// pcchOut goes in as the buffer size in characters and comes out as the length written or
        /// needed.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int AssocQueryString(ASSOCF flags, ASSOCSTR str, string pszAssoc, string pszExtra, StringBuilder pszOut, ref int pcchOut);

        [DllImport("propsys.dll")]
        public static extern int PSGetPropertyDescription(ref PROPERTYKEY propkey, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [DllImport("propsys.dll", CharSet = CharSet.Unicode)]
        public static extern int PSGetPropertyDescriptionByName(string pszCanonicalName, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        /// <summary>
        /// Makes a new icon that the caller frees with DestroyIcon.
        /// </summary>
        [DllImport("comctl32.dll")]
        public static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, int flags);

        [DllImport("comctl32.dll")]
        public static extern bool ImageList_GetIconSize(IntPtr himl, out int cx, out int cy);

        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        public static extern int SetWindowTheme(IntPtr hwnd, string pszSubAppName, string pszSubIdList);

        /// <summary>
        /// Each context obtained here goes back through ImmReleaseContext with the same window.
        /// </summary>
        [DllImport("imm32.dll")]
        public static extern IntPtr ImmGetContext(IntPtr hWnd);

        [DllImport("imm32.dll")]
        public static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);

        [DllImport("imm32.dll")]
        public static extern bool ImmGetOpenStatus(IntPtr hIMC);

        /// <summary>
        /// dwBufLen is in bytes, not characters; a length of zero returns the size needed.
        /// </summary>
        [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
        public static extern int ImmGetCompositionString(IntPtr hIMC, int dwIndex, IntPtr lpBuf, int dwBufLen);

        /// <summary>
        /// A null pszSound stops the sound that is playing.
        /// </summary>
        [DllImport("winmm.dll", CharSet = CharSet.Unicode)]
        public static extern bool PlaySound(string pszSound, IntPtr hmod, SND fdwSound);

        /// <summary>
        /// dwVolume packs the left channel in the low word and the right in the high word, each 0
        /// to 0xFFFF; for example, 0x80008000 sets both to about half.
        /// </summary>
        [DllImport("winmm.dll")]
        public static extern int waveOutSetVolume(IntPtr hwo, int dwVolume);

        #endregion
    }
}

namespace QTUtility {
    /// <summary>
    /// PritaNix.Interop.PInvoke under the name that `using static QTUtility.PInvoke` imports.
    /// </summary>
    internal abstract class PInvoke : PritaNix.Interop.PInvoke {
    }
}
