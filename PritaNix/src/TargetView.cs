/*
 * Members run from -5 to 3: None is -1, Default is 0 and so the default value, and All is 3.
 */
namespace PritaNix {
    internal enum TargetView {
        Plugin = -5,
        Invalid = -4,
        Other,
        Priority,
        None,
        Default,
        Second,
        Third,
        All
    }
}
