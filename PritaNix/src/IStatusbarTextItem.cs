/*
 * Gives an item settable text to show in the status bar.
 */
namespace PritaNix {
    internal interface IStatusbarTextItem {
        string StatusText { get; set; }
    }
}
