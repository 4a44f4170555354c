/*
 * Tree view message ids, each sent to the tree control as the message number.
 */
namespace PritaNix.Interop {
    /// <summary>
    /// Tree view messages.
    /// </summary>
    internal static class TV {
        public const int GETNEXTITEM = 0x110A;
        public const int SELECTITEM = 0x110B;
        public const int HITTEST = 0x1111;
        /// <summary>
        /// The caller's TVITEM mask chooses which fields come back.
        /// </summary>
        public const int GETITEM = 0x113E;
        public const int EDITLABEL = 0x1141;
    }
}
