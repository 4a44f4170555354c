namespace PritaNix {
    /// <summary>
    /// Values of CommandButtonInfo.DropDownType: what a drag hovering a button opens.
    /// </summary>
    internal static class DropDownType {
        public const int None = 0;
        /// <summary>
        /// File and group buttons: the folder's sub-folder menu.
        /// </summary>
        public const int SubDirTip = 1;
        /// <summary>
        /// Recent tabs, the launcher and scripting commands with a drop-down: their menu.
        /// </summary>
        public const int DropDownMenu = 2;
    }
}
