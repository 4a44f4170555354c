namespace PritaNix.Interop {
    /// <summary>
    /// What a CB_MSG.NOTIFY message tells: 6 is CommandBarSyncStaticCommand.SearchBoxACUpdated.
    /// </summary>
    internal enum CB_NOTIFY {
        SYNC_STATIC_CMD = 6,
    }
}
