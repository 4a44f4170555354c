/*
 * Both the MSG and the handled flag pass by reference, so a handler can change them for the
 * caller.
 */
using PritaNix.Interop;

namespace PritaNix {
    internal delegate void ThreadMessageEventHandler(ref MSG msg, ref bool handled);
}
