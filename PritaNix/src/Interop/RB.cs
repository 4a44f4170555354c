/*
 * Rebar control message numbers, sent to a rebar window to read its band count, rectangles,
 * borders, margins and band info, and to show or size bands. GETBANDINFO and GETBANDINFOW share
 * one number.
 */
namespace PritaNix.Interop {
    /// <summary>
    /// Rebar messages (WM_USER based).
    /// </summary>
    internal static class RB {
        public const int GETRECT = 0x0409;
        public const int GETBANDCOUNT = 0x040C;
        public const int IDTOINDEX = 0x0410;
        public const int GETBANDINFO = 0x041C;
        public const int GETBANDINFOW = 0x041C;
        public const int GETBANDBORDERS = 0x0422;
        public const int SHOWBAND = 0x0423;
        public const int GETBANDMARGINS = 0x0428;
        public const int SETBANDWIDTH = 0x042C;
    }
}
