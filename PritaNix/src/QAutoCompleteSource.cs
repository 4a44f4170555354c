/*
 * Keeps an autocomplete string list in a per-user registry key named by keyName, trimmed to a
 * maximum count. The constructor loads the stored entries before it subscribes to
 * CollectionChanged, so loading does not write back. After that, every change outside Load trims
 * the oldest entries and saves the list. A flag keeps changes made by trimming and by later Load
 * calls from triggering another save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.Win32;

namespace PritaNix {
    internal sealed class QAutoCompleteSource : AutoCompleteStringCollection {
        private string keyName;
        /// <summary>
        /// Zero or a negative value means no limit, both when loading and when trimming.
        /// </summary>
        private int maxItem;

        public event EventHandler Saved;

        /// <summary>
        /// Set while Load or the trimming loop changes the collection, so the change handler skips
        /// them.
        /// </summary>
        private bool fChangingInternally = false;

        public QAutoCompleteSource(string keyName, int maxItem) {
            this.keyName = keyName;
            this.maxItem = maxItem;
            Load();

            CollectionChanged += new CollectionChangeEventHandler(QAutoCompleteSource_CollectionChanged);
        }

        /// <summary>
        /// Entries are removed from index 0, which is the oldest. For example, with maxItem 3 and
        /// five entries, two removals leave the last three. The list is then saved, whether or not
        /// anything was trimmed.
        /// </summary>
        void QAutoCompleteSource_CollectionChanged(object sender, CollectionChangeEventArgs e) {
            if(!fChangingInternally) {
                if(maxItem > 0 && maxItem < Count) {
                    fChangingInternally = true;
                    try {
                        while(maxItem < Count) {
                            RemoveAt(0);
                        }
                    }
                    finally {
                        fChangingInternally = false;
                    }
                }

                Save();
            }
        }

        /// <summary>
        /// Reads at most maxItem values in the order the registry returns their names. Values that
        /// are not strings or are empty are skipped, but still count toward the limit.
        /// </summary>
        public void Load() {
            fChangingInternally = true;
            try {
                Clear();

                using(RegistryKey rk = RegistryUtil.OpenUserRoot("Volatile\\AutoCompleteSource\\" + keyName, false)) {
                    if(rk != null) {
                        int n = 0;

                        foreach(string name in rk.GetValueNames()) {
                            if(maxItem > 0 && ++n > maxItem) {
                                break;
                            }
                            string s = rk.GetValue(name) as string;
                            if(!String.IsNullOrEmpty(s)) {
                                Add(s);
                            }
                        }
                    }
                }
            }
            finally {
                fChangingInternally = false;
            }
        }

        /// <summary>
        /// Rewrites the key from scratch as values named 0, 1, 2 and so on. Only the first copy of
        /// each string is written, with a case-sensitive match, and each is passed through
        /// LimitLength with 5120. Saved is raised only when the key could be opened.
        /// </summary>
        public void Save() {
            using(RegistryKey rk = RegistryUtil.OpenUserRoot("Volatile\\AutoCompleteSource\\" + keyName, true)) {
                if(rk != null) {
                    rk.DeleteAllValues();

                    var dejavu = new List<string>();
                    int i = 0;
                    foreach(string s in this) {
                        if(!dejavu.Contains(s)) {
                            dejavu.Add(s);
                            rk.SetValue(i++.ToString(), PathString.LimitLength(s, 5120));
                        }
                    }

                    if(Saved != null) {
                        Saved(this, EventArgs.Empty);
                    }
                }
            }
        }

        public string[] ToArray() {
            string[] arr = new string[Count];
            for(int i = 0; i < Count; i++) {
                arr[i] = this[i];
            }
            return arr;
        }

        public List<string> ToList() {
            var list = new List<string>();
            for(int i = 0; i < Count; i++) {
                list.Add(this[i]);
            }
            return list;
        }
    }
}
