namespace PritaNix.Interop {
    /// <summary>
    /// Stock icons of SHGetStockIconInfo.
    /// </summary>
    internal enum SHSTOCKICONID {
        SIID_DOCNOASSOC = 0,
        SIID_SHIELD = 77,
    }
}
