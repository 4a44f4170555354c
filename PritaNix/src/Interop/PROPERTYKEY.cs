/*
 * Pairs a format GUID with a property id; two keys match only when both are equal.
 */
namespace PritaNix.Interop {
    using System;

    internal struct PROPERTYKEY {
        public Guid fmtid;
        public uint pid;

        public bool IsIdentical(ref PROPERTYKEY key) {
            return fmtid == key.fmtid && pid == key.pid;
        }
    }
}
