/*
 * Formats byte counts as text through the shell's StrFormatByteSize64A call and reads DWORD or
 * QWORD registry values as IntPtr.
 */
using System;
using System.Text;
using Microsoft.Win32;

namespace EvbeTec {
    /// <summary>LinkFolderMenu</summary>
    internal static class LFMUtil {
        /// <summary>Length をバイト数表記に。</summary>
        /// <param name="str">容量をバイト単位で指定した文字列。</param>
        public static string StrFormatByteSize(string str, out long size) {
            // size stays 0 when parsing fails, and the method returns null when parsing fails or
            // the call returns a zero pointer; the text may be at most 64 characters.
            size = 0L;
            if(Int64.TryParse(str, out size)) {
                StringBuilder buf = new StringBuilder(64);
                if(IntPtr.Zero != PInvoke.StrFormatByteSize64A(size, buf, buf.Capacity))
                    return buf.ToString();
            }
            return null;
        }

        /// <summary>レジストリから値を読みだす。DWORD、QWORD の場合のみ対応。</summary>
        /// <param name="valName">読み出す値の名前</param>
        /// <returns>値が見つからない、valNameがnull、QWORD,DWORDでなければ IntPtr.Zero を返す。</returns>
        public static IntPtr ReadPtr(string valName, RegistryKey rk) {
            object val = rk.GetValue(valName);
            if(val != null) {
                // Unsigned values are cast unchecked, so a DWORD 0xFFFFFFFF becomes -1. A missing
                // name, or any other value kind, falls through to IntPtr.Zero.
                RegistryValueKind kind = rk.GetValueKind(valName);

                // 32 bit
                if(kind == RegistryValueKind.DWord) {
                    // Int32
                    if(val is Int32)
                        return (IntPtr)(int)val;
                    // UInt32
                    else
                        return (IntPtr)(int)(uint)val;
                }
                // 64 bit
                else if(kind == RegistryValueKind.QWord) {
                    // Int64
                    if(val is Int64)
                        return (IntPtr)(long)val;
                    // UInt64
                    else
                        return (IntPtr)(long)(ulong)val;
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>ファイルのサイズを文字列に変換する。</summary>
        public static string FileSizeToString(string str) {
            // Below 1024 only the shell text is returned; at 2048 or more the shell's KB text is
            // followed by " (2048 bytes)". Input that is not a number, such as "abc", gives "abc
            // bytes".
            long val;
            string newt = LFMUtil.StrFormatByteSize(str, out val);
            if(newt != null) {
                // 1KBより小さいなら少数表記がされても1ByteのためKBとBで差は無い。
                if(val < 1024)
                    return newt;
                // 大きくなるなら併記。
                else
                    return newt + " (" + str + " bytes)";
            }
            else {
                return str + " bytes";
            }
        }
    }
}
