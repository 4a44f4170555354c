using System;

namespace BitVectors {
    /// <summary>
    /// An array of 32-bit words read and written through sections. A section is a run of bits
    /// inside one word; it holds a flag (one bit) or a small number (as many bits as its largest
    /// value needs).
    /// </summary>
    internal sealed class BitVectorArray {
        /// <summary>
        /// Index is the word, Offset the first bit and Mask the unshifted bits of the run, so a
        /// value read back is at most Mask. Max is the largest value the section was made for.
        /// </summary>
        public struct Section {
            public readonly int Index, Offset, Mask, Max;

            public Section(int index, int offset, int mask, int max) {
                Index = index;
                Offset = offset;
                Mask = mask;
                Max = max;
            }
        }

        private int nextBit;

        public BitVectorArray() {
            Data = new int[0];
        }

        public int[] Data { get; set; }

        /// <summary>
        /// Appends a section after the previous one; a run that does not fit in the rest of the
        /// current word starts the next word.
        /// </summary>
        public Section CreateSection(int maxValue) {
            int bits = 1;
            while(bits < 31 && (maxValue >> bits) != 0) {
                bits++;
            }
            if((nextBit & 31) + bits > 32) {
                nextBit = (nextBit | 31) + 1;
            }
            var section = new Section(nextBit >> 5, nextBit & 31, (int)((1u << bits) - 1), maxValue);
            nextBit += bits;
            if(Data.Length <= section.Index) {
                var data = Data;
                Array.Resize(ref data, section.Index + 1);
                Data = data;
            }
            return section;
        }

        public int this[Section section] {
            get {
                return section.Index < Data.Length ? (Data[section.Index] >> section.Offset) & section.Mask : 0;
            }
            set {
                int mask = section.Mask << section.Offset;
                Data[section.Index] = (Data[section.Index] & ~mask) | ((value << section.Offset) & mask);
            }
        }
    }
}
