/*
 * Names the sounds for copy, cut, paste, delete and a finished operation.
 */
namespace PritaNix {
    enum OperationSound {
        Copy,
        Cut,
        Paste,
        Delete,
        OperationFinished,
    }
}
