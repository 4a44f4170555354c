/*
 * Reports whether the source window still wants a preview.
 */
namespace PritaNix {
    internal interface IPreviewSourceWindow {
        bool StillWantPreview { get; }
    }
}
