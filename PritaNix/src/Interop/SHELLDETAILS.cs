/*
 * Column text and format returned by GetDetailsOf, with the text held in a STRRET.
 */
namespace PritaNix.Interop {
    internal struct SHELLDETAILS {
        public int fmt;
        public int cxChar;
        public STRRET str;
    }
}
