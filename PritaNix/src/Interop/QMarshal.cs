using System.Runtime.InteropServices;

namespace PritaNix.Interop
{
    /// <summary>
    /// These wrappers accept null and non-COM objects and return -1 instead of throwing. Callers
    /// can release in finally blocks without checks.
    /// </summary>
    internal static class QMarshal
    {
        /// <returns>
        ///  The current count of the interface pointer. The actual COM reference count is not returned.
        ///  -1 if there is an error, including if pUnk is null.
        /// </returns>
        public static int ReleaseComObject(object o)
        {
            if (o != null && Marshal.IsComObject(o))
            {
                return Marshal.ReleaseComObject(o);
            }
            return -1;
        }

        /// <returns>
        ///  0 if the reference count on the COM Callable Wrapper (CCW) for the specified pUnk, is decremented to 0.
        ///  -1 if there is an error, including if pUnk is null.
        /// </returns>
        public static int FinalReleaseComObject(object o)
        {
            // This drops every reference the runtime wrapper holds. Any other managed holder of
            // the same wrapper can no longer use it.
            if (o != null && Marshal.IsComObject(o))
            {
                return Marshal.FinalReleaseComObject(o);
            }
            return -1;
        }

        /// <summary>
        /// FinalReleaseComObject as an extension, for the COM objects the shell hands in.
        /// </summary>
        public static int QFinalRelease(this object o)
        {
            return FinalReleaseComObject(o);
        }
    }
}
