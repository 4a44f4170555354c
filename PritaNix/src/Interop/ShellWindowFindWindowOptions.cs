// Declared as the interop assembly of the SHDocVw type library (shdocvw.dll) declares it.
namespace SHDocVw {
    internal enum ShellWindowFindWindowOptions {
        SWFO_NEEDDISPATCH = 1,
        SWFO_INCLUDEPENDING = 2,
        SWFO_COOKIEPASSED = 4,
    }
}
