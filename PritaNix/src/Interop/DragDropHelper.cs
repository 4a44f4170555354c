namespace PritaNix.Interop {
    using System.Runtime.InteropServices;

    /// <summary>
    /// The shell's drag image helper (CLSID_DragDropHelper): IDropTargetHelper and
    /// IDragSourceHelper2.
    /// </summary>
    [ComImport, Guid("4657278A-411B-11D2-839A-00C04FD918D0"), ClassInterface(ClassInterfaceType.None)]
    internal class DragDropHelper {
    }
}
