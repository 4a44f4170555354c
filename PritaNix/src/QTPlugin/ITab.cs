/*
 * A plugin's handle on one tab: its place, browsing to an address or back and forward, cloning,
 * closing and history.
 */
namespace QTPlugin {
    public interface ITab {
        Address Address { get; }
        byte[] IDL { get; }
        string Path { get; }
        bool Browse(Address address);
        bool Browse(bool fBack);
        void Clone(int index, bool fSelect);
        bool Close();
        Address[] GetBraches();
        Address[] GetHistory(bool fBack);
    }
}
