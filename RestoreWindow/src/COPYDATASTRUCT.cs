using System;

namespace RestoreWindow
{
    /// <summary>
    /// Field order and types must match the Win32 COPYDATASTRUCT for WM_COPYDATA marshaling.
    /// </summary>
    internal struct COPYDATASTRUCT
    {
public IntPtr dwData;
/// <summary>
/// Byte count of the buffer at lpData.
/// </summary>
public int cbData;
public IntPtr lpData;
/// <summary>
/// dwData of the request that RestoreWindow.exe sends 002's message listener window: reopen the
/// window closed last (ExplorerOpener.Restore). It follows the listener's codes 0x8021-0x8023.
/// </summary>
public const int COPYDATA_RESTORE_WINDOW = 0x8024;
    }
}
