namespace PritaNix.Interop {
    /// <summary>
    /// SW_ show commands (ShowWindow, SHELLEXECUTEINFO.nShow); scripts name them.
    /// </summary>
    public enum SHOWWINDOW {
        HIDE = 0,
        SHOWNORMAL = 1,
        SHOWMINIMIZED = 2,
        SHOWMAXIMIZED = 3,
        SHOWNOACTIVATE = 4,
        SHOW = 5,
        MINIMIZE = 6,
        SHOWMINNOACTIVE = 7,
        SHOWNA = 8,
        RESTORE = 9,
        SHOWDEFAULT = 10,
    }
}
