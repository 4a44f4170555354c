/*
 * Three positions; Middle is 0 and is therefore the default value.
 */
namespace PritaNix {
    internal enum TabHorizontalPosition {
        Middle, Left, Right
    }
}
