/*
 * Tells apart symbolic links, junctions and hard links in the file system.
 */
namespace PritaNix {
    internal enum LinkType {
        SymbolicLink,
        Junction,
        HardLink,
    }
}
