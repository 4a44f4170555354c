/*
 * Thirteen slot value kinds numbered 0 to 12; the default value 0 is Tab, not Null, which is 12.
 */
namespace PritaNix {
    internal enum SlotDataType {
        Tab,
        Window,
        Desktop,
        TabCollection,
        WindowCollection,
        Collection,
        Boolean,
        Int32,
        Int64,
        String,
        Double,
        Decimal,
        Null
    }
}
