// Declared as the interop assembly of the Shell32 type library (shell32.dll) declares it.
namespace Shell32 {
    using System.Runtime.InteropServices;

    /// <summary>
    /// The ShellFolderView object, as the interop assembly names its default interface.
    /// </summary>
    [ComImport, Guid("29EC8E6C-46D3-411F-BAAA-611A6C9CAC66")]
    internal interface ShellFolderView : IShellFolderViewDual3 {
    }
}
