/*
 * Four actions numbered 0 to 3, with Navigation as the default value.
 */
namespace PritaNix {
    internal enum ViewSyncAction {
        Navigation,
        GoingBack,
        GoingForward,
        GoingUp
    }
}
