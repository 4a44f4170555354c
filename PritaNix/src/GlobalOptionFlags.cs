namespace PritaNix {
    /// <summary>
    /// The argument of BarCommand.GlobalOption besides -1 (open the options).
    /// </summary>
    internal enum GlobalOptionFlags {
        CDBurning = 1,
    }
}
