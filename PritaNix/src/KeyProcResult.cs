/*
 * Three outcomes of processing a key: handled, unhandled, or passed through.
 */
namespace PritaNix {
    enum KeyProcResult {
        Handled,
        Unhandle,
        PassThrough,
    }
}
