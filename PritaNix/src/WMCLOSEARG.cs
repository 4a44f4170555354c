/*
 * Normal is 0, CloseWindow 2, CloseTab 3 and CloseWindowWithoutSaving 4; no member takes 1.
 */
namespace PritaNix {
    internal enum WMCLOSEARG {
        Normal = 0,
        CloseWindow = 2,
        CloseTab,
        CloseWindowWithoutSaving
    }
}
