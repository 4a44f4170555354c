/*
 * Five orderings; Reverse is 0 and is therefore the default value.
 */
namespace PritaNix {
    internal enum TabOrdering {
        Reverse, Name, Path, Activation, Device
    }
}
