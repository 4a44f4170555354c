namespace PritaNix {
    /// <summary>
    /// The message of a WM_COPYDATA that InstanceManager.SendSerializedData sends a window's
    /// ExplorerManager.
    /// </summary>
    internal enum MessageHeader {
        /// <summary>Opens the ID lists as tabs (same as FolderVerbInvoker's create-tab code).</summary>
        OpenIDLs = 5,
    }
}
