/*
 * Tells an object that the DPI changed, passing both the old and new values.
 */
namespace PritaNix {
    interface IDpiAwareObject {
        void NotifyDpiChanged(int oldDpi, int newDpi);
    }
}
