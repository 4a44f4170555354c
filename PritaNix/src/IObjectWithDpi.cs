/*
 * Holds a settable DPI value alongside a read-only Scaling factor.
 */
namespace PritaNix {
    internal interface IObjectWithDpi {
        int Dpi { get; set; }
        float Scaling { get; }
    }
}
