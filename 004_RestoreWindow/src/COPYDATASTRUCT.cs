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
    }
}
