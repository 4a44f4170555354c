/*
 * Five options numbered 0 to 4; NewTab is 0 and is therefore the default value.
 */
namespace PritaNix {
    internal enum UserEventOption {
        NewTab,
        Background,
        InPlace,
        NewWindow,
        ExpandSubDirectories
    }
}
