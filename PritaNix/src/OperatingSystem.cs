/*
 * Lists Windows 7 to 11. Inside the PritaNix namespace this name hides System.OperatingSystem.
 */
namespace PritaNix {
    enum OperatingSystem {
        Windows7,
        Windows8,
        Windows10,
        Windows11
    }
}
