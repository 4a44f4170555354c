/*
 * Computes the 64-bit xxHash of bytes fed in chunks of any size through HashAlgorithm. HashCore
 * gathers 32-byte stripes and folds each into four 64-bit lanes. For inputs of 32 bytes or more,
 * HashFinal combines the lanes by rotation and then Merge folds each lane in again. After that it
 * adds the length, works through the leftover bytes in 8-, 4- and 1-byte steps, and mixes the
 * result. Initialize resets the lanes and counters; the constructor calls it.
 */
using System;
using System.Security.Cryptography;

namespace PritaNix {
    /// <summary>
    /// xxHash64 with seed 0; the hash is given big-endian, the canonical byte order.
    /// </summary>
    internal sealed class XXHash64 : HashAlgorithm {
        private const ulong P1 = 11400714785074694791UL, P2 = 14029467366897019727UL, P3 = 1609587929392839161UL,
            P4 = 9650029242287828579UL, P5 = 2870177450012600261UL;
        private readonly byte[] buffer = new byte[32];
        private int buffered;
        private long length;
        private ulong v1, v2, v3, v4;

        public XXHash64() {
            HashSizeValue = 64;
            Initialize();
        }

        public override void Initialize() {
            v1 = unchecked(P1 + P2);
            v2 = P2;
            v3 = 0;
            v4 = unchecked(0 - P1);
            buffered = 0;
            length = 0;
        }

        private static ulong Rotl(ulong x, int r) => (x << r) | (x >> (64 - r));
        private static ulong Round(ulong acc, ulong input) => Rotl(acc + input * P2, 31) * P1;
        /// <summary>
        /// Folds one lane into the combined hash; used only when at least one stripe was folded.
        /// </summary>
        private static ulong Merge(ulong acc, ulong v) => (acc ^ Round(0, v)) * P1 + P4;

        protected override void HashCore(byte[] array, int ibStart, int cbSize) {
            length += cbSize;
            while(cbSize > 0) {
                // Takes only as much as fits in the 32-byte stripe; e.g. with 20 buffered and 40
                // arriving, 12 complete the stripe and 28 start the next.
                int n = Math.Min(32 - buffered, cbSize);
                Buffer.BlockCopy(array, ibStart, buffer, buffered, n);
                buffered += n;
                ibStart += n;
                cbSize -= n;
                if(buffered == 32) {
                    v1 = Round(v1, BitConverter.ToUInt64(buffer, 0));
                    v2 = Round(v2, BitConverter.ToUInt64(buffer, 8));
                    v3 = Round(v3, BitConverter.ToUInt64(buffer, 16));
                    v4 = Round(v4, BitConverter.ToUInt64(buffer, 24));
                    // Resetting here leaves length modulo 32 bytes for HashFinal.
                    buffered = 0;
                }
            }
        }

        protected override byte[] HashFinal() {
            ulong h;
            // Under 32 bytes the lanes were never used, so P5 starts the hash instead.
            if(length >= 32) {
                h = Rotl(v1, 1) + Rotl(v2, 7) + Rotl(v3, 12) + Rotl(v4, 18);
                h = Merge(Merge(Merge(Merge(h, v1), v2), v3), v4);
            }
            else {
                h = P5;
            }
            h += (ulong)length;
            int i = 0;
            // Leftover bytes go in 8-, then 4-, then 1-byte steps; e.g. 13 leftover bytes give one
            // 8-byte word, one 4-byte word and one single byte.
            for(; i + 8 <= buffered; i += 8) {
                h = Rotl(h ^ Round(0, BitConverter.ToUInt64(buffer, i)), 27) * P1 + P4;
            }
            if(i + 4 <= buffered) {
                // The 4-byte word is a uint, widened to ulong before the multiplication by P1.
                h = Rotl(h ^ BitConverter.ToUInt32(buffer, i) * P1, 23) * P2 + P3;
                i += 4;
            }
            for(; i < buffered; i++) {
                h = Rotl(h ^ buffer[i] * P5, 11) * P1;
            }
            h ^= h >> 33;
            h *= P2;
            h ^= h >> 29;
            h *= P3;
            h ^= h >> 32;
            var result = new byte[8];
            for(int k = 0; k < 8; k++) {
                // Most significant byte first: k = 0 takes bits 56 to 63.
                result[k] = (byte)(h >> (56 - 8 * k));
            }
            return result;
        }
    }
}
