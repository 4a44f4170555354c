namespace PritaNix.Interop {
    /// <summary>
    /// IMultiLanguage2.DetectInputCodepage flags.
    /// </summary>
    internal enum MLDETECTCP {
        MLDETECTCP_NONE = 0,
        MLDETECTCP_HTML = 8,
    }
}
