// Declared as the interop assembly of the SHDocVw type library (shdocvw.dll) declares it.
namespace SHDocVw {
    internal enum ShellWindowTypeConstants {
        SWC_EXPLORER = 0,
        SWC_BROWSER = 1,
        SWC_3RDPARTY = 2,
        SWC_CALLBACK = 4,
        SWC_DESKTOP = 8,
    }
}
