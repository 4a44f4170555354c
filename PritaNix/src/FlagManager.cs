/*
 * Keeps one bool flag per key object, used as a raised-since-last-read marker. SetFlag raises one
 * key, SetFlags raises every known key, and GetFlag reads a key and lowers it in the same call. A
 * key first seen by GetFlag or SetFlag that is an IComponent gets a Disposed handler, which drops
 * its entry when the component is disposed. Clear detaches those handlers before emptying the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PritaNix {
    // Only meant for single-threaded use.
    internal sealed class FlagManager {
        private Dictionary<object, bool> dic = new Dictionary<object, bool>();

        // Only returns true if SetFlag or SetFlags has been called since the last GetFlag.
        // The flag stays false except for calling SetFlag and SetFlags.
        // NOTE : The first GetFlag after the Clear() always returns true.
        public bool GetFlag(object key) {
            bool ret = true;
            bool flag;
            if(dic.TryGetValue(key, out flag)) {
                ret = flag;
            }
            else {
                IComponent component = key as IComponent;
                if(component != null) {
                    component.Disposed += KeyDisposed;
                }
            }

            dic[key] = false;
            return ret;
        }
        public void SetFlag(object key) {
            if(!dic.ContainsKey(key)) {
                IComponent component = key as IComponent;
                if(component != null) {
                    component.Disposed += KeyDisposed;
                }
            }
            dic[key] = true;
        }
        public void SetFlags() {
            if(dic.Keys.Count > 0) {
                // Keys are copied out first so the loop writes to the dictionary without also
                // enumerating its key collection.
                object[] keys = new object[dic.Keys.Count];
                dic.Keys.CopyTo(keys, 0);
                foreach(var key in keys) {
                    dic[key] = true;
                }
            }
        }
        public void Unset(object key) {
            // Reading the flag lowers it, so an unseen key gets an entry set to false.
            GetFlag(key);
        }
        public bool Cleared {
            get {
                // Also true when the dictionary is empty.
                return dic.Values.All(val => !val);
            }
        }
        public void Clear() {
            foreach(object key in dic.Keys) {
                IComponent component = key as IComponent;
                if(component != null) {
                    component.Disposed -= KeyDisposed;
                }
            }
            dic.Clear();
        }

        private void KeyDisposed(object sender, EventArgs e) {
            dic.Remove(sender);
        }
    }
}
