/*
 * Copies a string into a fixed-size char buffer, truncating to bufferLength - 1 characters and
 * adding a terminating NUL. For example, bufferLength 4 with "hello" gives "hel\0", and
 * bufferLength 0 writes nothing.
 */
using System;

namespace PritaNix.Interop {
    internal static class UnsafeMethods {
        public static unsafe void CopyStringToBuffer(char* pBuffer, int bufferLength, string str) {
            int len = Math.Min(bufferLength - 1, str.Length);
            fixed(char* pStr = str) {
                char* p = pBuffer;
                char* p2 = pStr;
                for(int i = 0; i < len; i++) {
                    *p++ = *p2++;
                }
                if(bufferLength > 0) {
                    *p = '\0';
                }
            }
        }
    }
}
