/*
 * Lets a hosted tool strip control have its mouse-enter raised on demand.
 */
namespace PritaNix {
    interface IToolStripControlHostMouseEvents {
        void RaiseMouseEnter();
    }
}
