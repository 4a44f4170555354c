namespace PritaNix {
    /// <summary>
    /// The value of a volume command (PreviewAction.Volume): bit 0 set turns the volume down, bit 1
    /// takes the larger step, as a held key does (ThumbnailTooltip.HandleBuiltinKeyDown).
    /// </summary>
    internal static class PreviewChangeKind {
        public const int Increase = 0;
        public const int Decrease = 1;
        public const int IncreaseHard = 2;
        public const int DecreaseHard = 3;
    }
}
