namespace PritaNix {
    /// <summary>
    /// What started a user event, as scripts read it (by value or by name).
    /// </summary>
    internal enum EventSource {
        NotAvailable,
        TabClick,
        TabDoubleClick,
        TabMiddleClick,
        TabRightClick,
        TabBarDoubleClick,
        TabBarMiddleClick,
        TabBarRightClick,
        TabChanged,
        NavigationComplete,
        NavigationFailed,
        BarMouseDoubleClick,
        BarMouseMiddleClick,
        BarAddressClick,
        BarAddressMiddleClick,
        ViewEnterKey,
        ViewIconDoubleClick,
        ViewIconMiddleClick,
        ViewFileIconMiddleClick,
    }
}
