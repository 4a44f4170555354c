namespace PritaNix.Interop {
    /// <summary>
    /// SIGDN_ forms of IShellItem.GetDisplayName.
    /// </summary>
    internal enum ShellItemGetDisplayFlags : uint {
        NormalDisplay = 0x0,
    }
}
