/*
 * Declares the COM interop needed to drive the Windows taskbar button's progress display.
 * Interop.CreateTaskbarList creates the shell TaskbarList object and returns it as ITaskbarList3,
 * or null when creation fails. TBPFLAG gives the states that can be passed to SetProgressState,
 * and SetProgressValue sets the completed and total amounts.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using PritaNix.Interop;

namespace EvbeTecUpdater {

    /// <summary>
    /// タスクバーボタンの種類
    /// </summary>
    [Flags]
    internal enum TBPFLAG : int {
        /// <summary>
        /// プログレスバー更新停止
        /// </summary>
        NOPROGRESS = 0x00,
        /// <summary>
        /// プログレスバー状況不明
        /// </summary>
        INDETERMINATE = 0x01,
        /// <summary>
        /// プログレスバー通常
        /// </summary>
        NORMAL = 0x02,
        /// <summary>
        /// プログレスバーエラー
        /// </summary>
        ERROR = 0x04,
        /// <summary>
        /// プログレスバー一時停止
        /// </summary>
        PAUSED = 0x08,
    }

    /// <summary>
    /// Holds the class and interface IDs needed to create the shell taskbar object.
    /// </summary>
    internal static class Interop {
        static Guid IID_ITaskbarList3 = new Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf");
        static Guid CLSID_TaskbarList = new Guid("56FDF344-FD6D-11d0-958A-006097C9A090");

        /// <summary>
        /// Creates a COM object from a class ID and interface ID; CLSCTX comes from
        /// PritaNix.Interop.
        /// </summary>
        [DllImport("ole32.dll")]
        static extern Int32 CoCreateInstance([In, MarshalAs(UnmanagedType.LPStruct)] Guid rclsid, IntPtr pUnkOuter, CLSCTX dwClsContext, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out Object ppv);
        /// <summary>
        /// Asks for the object in process. A failed HRESULT, or an object that does not cast to
        /// ITaskbarList3, yields null, so callers must check for null before use.
        /// </summary>
        public static ITaskbarList3 CreateTaskbarList() {
            Object o;
            var hr = CoCreateInstance(CLSID_TaskbarList, IntPtr.Zero, CLSCTX.INPROC_SERVER, IID_ITaskbarList3, out o);
            if(SUCCEEDED(hr)) {
                return o as ITaskbarList3;
            }
            return null;
        }

        /// <summary>
        /// HRESULT values with the sign bit clear count as success, so 0 and 1 succeed and any
        /// negative value fails.
        /// </summary>
        public static Boolean SUCCEEDED(Int32 hresult) {
            return hresult >= 0;
        }
    }

    /// <summary>
    /// Method order must match the COM vtable exactly. PreserveSig makes each call return its
    /// HRESULT instead of throwing.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf")]
    [SuppressUnmanagedCodeSecurity]
    internal interface ITaskbarList3 {
        // ITaskbarList3
        [PreserveSig]
        Int32 HrInit();
        [PreserveSig]
        Int32 AddTab(IntPtr hwnd);
        [PreserveSig]
        Int32 DeleteTab(IntPtr hwnd);
        [PreserveSig]
        Int32 ActivateTab(IntPtr hwnd);
        [PreserveSig]
        Int32 SetActiveAlt(IntPtr hwnd);
        [PreserveSig]
        Int32 MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] Boolean fFullscreen);
        /// <summary>
        /// Progress is completed out of total, for example 500 of 2000 shows a quarter-full bar.
        /// </summary>
        [PreserveSig]
        Int32 SetProgressValue(IntPtr hwnd, Int64 ullCompleted, Int64 ullTotal);
        [PreserveSig]
        Int32 SetProgressState(IntPtr hwnd, TBPFLAG tbpFlags);
        [PreserveSig]
        Int32 RegisterTab(IntPtr hwndTab, IntPtr hwndMDI);
        [PreserveSig]
        Int32 UnregisterTab(IntPtr hwndTab);
        [PreserveSig]
        Int32 SetTabOrder(IntPtr hwndTab, IntPtr hwndInsertBefore);
        [PreserveSig]
        Int32 SetTabActive(IntPtr hwndTab, IntPtr hwndMDI, Int32 dwReserved);
        [PreserveSig]
        Int32 ThumbBarAddButtons(IntPtr hwnd, Int32 cButtons, IntPtr pButton);
        [PreserveSig]
        Int32 ThumbBarUpdateButtons(IntPtr hwnd, Int32 cButtons, IntPtr pButton);
        [PreserveSig]
        Int32 ThumbBarSetImageList(IntPtr hwnd, IntPtr himl);
        [PreserveSig]
        Int32 SetOverlayIcon(IntPtr hwnd, IntPtr hIcon, [MarshalAs(UnmanagedType.LPWStr)]String pszDescription);
        [PreserveSig]
        Int32 SetThumbnailTooltip(IntPtr hwnd, [MarshalAs(UnmanagedType.LPWStr)]String pszTip);
        [PreserveSig]
        Int32 SetThumbnailClip(IntPtr hwnd, IntPtr prcClip);
    }
}
