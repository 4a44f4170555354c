/*
 * States of a pending preview: none, waiting or suppressed.
 */
namespace PritaNix {
    enum PreviewWaitingMode {
        None,
        Waiting,
        Suppressed,
    }
}
