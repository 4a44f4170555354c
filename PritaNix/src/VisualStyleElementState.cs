/*
 * Numbering starts at 1, so Normal to Disabled are 1 to 4 and 0 names no member.
 */
namespace PritaNix {
    internal enum VisualStyleElementState {
        Normal = 1,
        Hot,
        Pressed,
        Disabled
    }
}
