/*
 * Keeps two process-wide tables keyed by integer: data slots and return values, each entry a pair
 * of a SlotDataType tag and an object. One ReaderWriterLockSlim guards both tables. GetSlotdata
 * builds its Locker with false and every other method with true. Slot data stays until it is
 * overwritten. A return value is read only once: GetReturn removes it and deserializes it with
 * ScriptingHelper.TryDeserializeData.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace PritaNix
{
    internal static class CommandDataSlot
    {
        /// <summary>
        /// A single lock covers both dictionaries, so a slot write and a return read never run at
        /// the same time.
        /// </summary>
        private static System.Threading.ReaderWriterLockSlim rwLock = new System.Threading.ReaderWriterLockSlim();

        private static Dictionary<int, Tuple<SlotDataType, object>> scriptingDataSlot = new Dictionary<int, Tuple<SlotDataType, object>>();

        private static Dictionary<int, Tuple<SlotDataType, object>> scriptingRetunValues = new Dictionary<int, Tuple<SlotDataType, object>>();

        /// <summary>
        /// Returns the stored pair unchanged, not deserialized, or null when the slot was never
        /// set.
        /// </summary>
        public static Tuple<SlotDataType, object> GetSlotdata(int slot)
        {
            using (new Locker(rwLock, false))
            {
                Tuple<SlotDataType, object> tuple;
                if (scriptingDataSlot.TryGetValue(slot, out tuple))
                {
                    return tuple;
                }
            }
            return null;
        }

        public static void SetSlotData(int slot, SlotDataType type, object data)
        {
            using (new Locker(rwLock, true))
            {
                // Indexer assignment replaces an earlier value in the same slot instead of
                // throwing on a duplicate key.
                scriptingDataSlot[slot] = Tuple.Create(type, data);
            }
        }

        /// <summary>
        /// Returns null when there is no entry for pid, when the stored pair is null, or when
        /// deserialization fails.
        /// </summary>
        public static object GetReturn(int pid)
        {
            using (new Locker(rwLock, true))
            {
                Tuple<SlotDataType, object> tuple;
                if(scriptingRetunValues.TryGetValue(pid, out tuple))
                {
                    // The entry is removed before deserializing, so a second call with the same
                    // pid gets null even if this one failed.
                    scriptingRetunValues.Remove(pid);
                    object data;
                    if((tuple != null) && ScriptingHelper.TryDeserializeData(tuple.Item2, tuple.Item1, out data))
                    {
                        return data;
                    }
                }
            }
            return null;
        }

        public static void SetReturn(int pid, SlotDataType type, object data)
        {
            using (new Locker(rwLock, true))
            {
                scriptingRetunValues[pid] = Tuple.Create(type, data);
            }
        }

    }
}
