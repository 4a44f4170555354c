global using CommandFixation = PritaNix.CommandButtonFixation;

namespace PritaNix {
    /// <summary>
    /// Values of CommandButtonInfo.Fixation: 0 for a button that moves with the others, 1 for
    /// one fixed at the bar's far end (CommandButtonInfo.FromIDL's fFixation).
    /// </summary>
    internal static class CommandButtonFixation {
        public const int None = 0;
        public const int RightAlign = 1;
        /// <summary>
        /// The fixed value a drop toggles None to.
        /// </summary>
        public const int NotFixed = RightAlign;
    }
}
