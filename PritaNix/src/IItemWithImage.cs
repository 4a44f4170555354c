/*
 * Exposes a read-only IDL byte array for an item that has an image.
 */
using System.Diagnostics.CodeAnalysis;

namespace PritaNix {
    internal interface IItemWithImage {
        byte[] IDL { get; }
    }
}
