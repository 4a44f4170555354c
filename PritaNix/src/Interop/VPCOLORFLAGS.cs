namespace PritaNix.Interop {
    /// <summary>
    /// IVisualProperties.SetColor targets.
    /// </summary>
    internal enum VPCOLORFLAGS {
        VPCF_BACKGROUND = 2,
        VPCF_SORTCOLUMN = 3,
    }
}
