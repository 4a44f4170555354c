/*
 * Says where a preview command applies: not specified, the window, or fullscreen.
 */
namespace PritaNix {
    enum PreviewCommandTarget {
        NotSpecified,
        Window,
        Fullscreen,
    }
}
