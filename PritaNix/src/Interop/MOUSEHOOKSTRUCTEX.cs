/*
 * Extends the mouse hook data, with the base struct first so both layouts start alike.
 */
namespace PritaNix.Interop {
    internal struct MOUSEHOOKSTRUCTEX {
        public MOUSEHOOKSTRUCT mhs;
        public int mouseData;
    }
}
