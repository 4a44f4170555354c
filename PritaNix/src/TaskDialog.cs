namespace PritaNix {
    /// <summary>
    /// The name Interop.cs refers to for task dialogs; no file shows one yet.
    /// </summary>
    internal static class TaskDialog {
    }
}
