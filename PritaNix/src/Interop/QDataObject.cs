/*
 * Keeps the formats and storage media set on a COM data object and serves them back to
 * drag-and-drop callers. SetData stores one medium per matching format, replacing any earlier
 * match, and then calls every advised sink. GetData, QueryGetData and EnumFormatEtc read the same
 * list. Global memory is duplicated going in, unless ownership is handed over, and again coming
 * out, so the list keeps its own handles until Dispose releases them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace PritaNix.Interop {
    /// <summary>
    /// The data object of the bars' own drags (command buttons, option items): it keeps the data
    /// set on it, hands out copies of global memory, and tells its advise sinks when data is set
    /// (the drag source redraws the drop description then). Dispose frees the data.
    /// </summary>
    [ComVisible(true)]
    internal sealed class QDataObject : IDataObject, IDisposable {
        private const int DV_E_FORMATETC = unchecked((int)0x80040064);
        private const int OLE_E_ADVISENOTSUPPORTED = unchecked((int)0x80040003);
        private const int DATA_S_SAMEFORMATETC = 0x00040130;
        private const int E_NOTIMPL = unchecked((int)0x80004001);

        /// <summary>
        /// Kept in insertion order; each stored medium belongs to this object and is released when
        /// it is replaced or on Dispose.
        /// </summary>
        private readonly List<KeyValuePair<FORMATETC, STGMEDIUM>> data = new List<KeyValuePair<FORMATETC, STGMEDIUM>>();
        private readonly Dictionary<int, IAdviseSink> sinks = new Dictionary<int, IAdviseSink>();
        /// <summary>
        /// Last connection number handed out; the first DAdvise gets 1, so 0 is never issued.
        /// </summary>
        private int lastConnection;

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalSize(IntPtr hMem);

        public void SetData(ref FORMATETC formatIn, ref STGMEDIUM medium, bool release) {
            // With release true the caller hands over ownership and the medium is stored as is;
            // otherwise global memory is copied so the caller can free its own.
            STGMEDIUM owned = release ? medium : Copy(medium);
            int index = IndexOf(formatIn);
            // The old medium is released before removal so a replaced entry does not leak its
            // handle.
            if(index >= 0) {
                STGMEDIUM old = data[index].Value;
                PInvoke.ReleaseStgMedium(ref old);
                data.RemoveAt(index);
            }
            data.Add(new KeyValuePair<FORMATETC, STGMEDIUM>(formatIn, owned));
            // Iterates a copy of the sinks because a sink calling DUnadvise from OnDataChange
            // would otherwise change the dictionary during enumeration and throw.
            foreach(IAdviseSink sink in new List<IAdviseSink>(sinks.Values)) {
                FORMATETC format = formatIn;
                sink.OnDataChange(ref format, ref owned);
            }
        }

        public void GetData(ref FORMATETC format, out STGMEDIUM medium) {
            int index = IndexOf(format);
            if(index < 0) {
                throw new COMException(null, DV_E_FORMATETC);
            }
            // A copy is handed out so the caller may release it without freeing the stored memory.
            medium = Copy(data[index].Value);
        }

        public void GetDataHere(ref FORMATETC format, ref STGMEDIUM medium) {
            throw new COMException(null, E_NOTIMPL);
        }

        public int QueryGetData(ref FORMATETC format) {
            return IndexOf(format) >= 0 ? 0 : DV_E_FORMATETC;
        }

        public int GetCanonicalFormatEtc(ref FORMATETC formatIn, out FORMATETC formatOut) {
            formatOut = formatIn;
            formatOut.ptd = IntPtr.Zero;
            return DATA_S_SAMEFORMATETC;
        }

        public IEnumFORMATETC EnumFormatEtc(DATADIR direction) {
            if(direction != DATADIR.DATADIR_GET) {
                throw new COMException(null, E_NOTIMPL);
            }
            // The formats are copied into an array, so data set later does not appear in an
            // enumerator already handed out.
            return new FormatEnumerator(data.ConvertAll(pair => pair.Key).ToArray(), 0);
        }

        public int DAdvise(ref FORMATETC pFormatetc, ADVF advf, IAdviseSink adviseSink, out int connection) {
            // The format and advise flags are not kept; every registered sink hears about every
            // SetData.
            connection = ++lastConnection;
            sinks[connection] = adviseSink;
            return 0;
        }

        public void DUnadvise(int connection) {
            sinks.Remove(connection);
        }

        public int EnumDAdvise(out IEnumSTATDATA enumAdvise) {
            enumAdvise = null;
            return OLE_E_ADVISENOTSUPPORTED;
        }

        public void Dispose() {
            foreach(var pair in data) {
                STGMEDIUM medium = pair.Value;
                PInvoke.ReleaseStgMedium(ref medium);
            }
            data.Clear();
            sinks.Clear();
        }

        private int IndexOf(FORMATETC format) {
            // Matches on clipboard format and any shared medium bit, ignoring aspect, index and
            // target device: a stored TYMED_HGLOBAL entry answers a query for
            // TYMED_HGLOBAL|TYMED_ISTREAM but not one for TYMED_ISTREAM alone.
            return data.FindIndex(pair => pair.Key.cfFormat == format.cfFormat && (pair.Key.tymed & format.tymed) != 0);
        }

        /// <summary>
        /// Global memory is copied; other media are handed on as they are.
        /// </summary>
        private static STGMEDIUM Copy(STGMEDIUM medium) {
            if(medium.tymed == TYMED.TYMED_HGLOBAL && medium.unionmember != IntPtr.Zero) {
                int size = (int)GlobalSize(medium.unionmember);
                IntPtr hGlobal = PInvoke.GlobalAlloc(size);
                // If allocation fails, the returned medium carries a zero handle.
                if(hGlobal != IntPtr.Zero) {
                    IntPtr source = PInvoke.GlobalLock(medium.unionmember), target = PInvoke.GlobalLock(hGlobal);
                    var buffer = new byte[size];
                    Marshal.Copy(source, buffer, 0, size);
                    Marshal.Copy(buffer, 0, target, size);
                    PInvoke.GlobalUnlock(hGlobal);
                    PInvoke.GlobalUnlock(medium.unionmember);
                }
                return new STGMEDIUM { tymed = TYMED.TYMED_HGLOBAL, unionmember = hGlobal };
            }
            return medium;
        }

        private sealed class FormatEnumerator : IEnumFORMATETC {
            private readonly FORMATETC[] formats;
            private int index;

            public FormatEnumerator(FORMATETC[] formats, int index) {
                this.formats = formats;
                this.index = index;
            }

            public int Next(int celt, FORMATETC[] rgelt, int[] pceltFetched) {
                int fetched = 0;
                while(fetched < celt && index < formats.Length) {
                    rgelt[fetched++] = formats[index++];
                }
                if(pceltFetched != null && pceltFetched.Length > 0) {
                    pceltFetched[0] = fetched;
                }
                // Returns 0 only when every requested item was fetched, else 1: with three formats
                // and index at 2, asking for 2 fetches 1 and returns 1.
                return fetched == celt ? 0 : 1;
            }

            public int Skip(int celt) {
                // The index may move past the end; then 1 is returned and Next fetches nothing
                // until Reset.
                index += celt;
                return index <= formats.Length ? 0 : 1;
            }

            public int Reset() {
                index = 0;
                return 0;
            }

            public void Clone(out IEnumFORMATETC newEnum) {
                // The clone shares the formats array but keeps its own position.
                newEnum = new FormatEnumerator(formats, index);
            }
        }
    }
}
