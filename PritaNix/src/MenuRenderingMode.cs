/*
 * The values are explicit and do not follow the order of declaration: Windows7 is 0, WindowsXP 1,
 * Net 2, then Windows8 to Windows11 run from 3 to 5.
 */
namespace PritaNix {
    enum MenuRenderingMode {
        Net = 2,
        WindowsXP = 1,
        Windows7 = 0,
        Windows8 = 3,
        Windows10 = 4,
        Windows11 = 5,
    }
}
