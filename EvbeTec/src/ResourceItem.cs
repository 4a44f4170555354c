/*
 * Holds one resource string row: its name, an optional index, the English text and an editable
 * value. Only Value can change after construction.
 */
using System;
using System.Resources;

namespace EvbeTec {
    sealed class ResourceItem  {
        public ResourceItem(string name, int? index, string english, string value) {
            this.Name = name;
            this.Index = index;
            this.English = english;
            this.Value = value;
        }

        public string Name { get; private set; }
        public int? Index { get; private set; }
        public string English { get; private set; }
        public string Value { get; set; }
    }
}
