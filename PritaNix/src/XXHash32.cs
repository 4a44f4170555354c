/*
 * Computes the 32-bit xxHash of bytes fed in chunks of any size through HashAlgorithm. HashCore
 * gathers 16-byte stripes in buffer and folds each into the four lanes v1 to v4. HashFinal then
 * merges the lanes, adds the total length, consumes the leftover bytes and mixes the result.
 * Initialize resets all of this state; the constructor calls it so a new instance is ready.
 */
using System;
using System.Security.Cryptography;

namespace PritaNix {
    /// <summary>
    /// xxHash32 with seed 0; the hash is given big-endian, the canonical byte order.
    /// </summary>
    internal sealed class XXHash32 : HashAlgorithm {
        private const uint P1 = 2654435761U, P2 = 2246822519U, P3 = 3266489917U, P4 = 668265263U, P5 = 374761393U;
        /// <summary>
        /// Holds the stripe still being filled; buffered counts its bytes and stays below 16
        /// between calls, and length counts all bytes hashed.
        /// </summary>
        private readonly byte[] buffer = new byte[16];
        private int buffered;
        private long length;
        private uint v1, v2, v3, v4;

        public XXHash32() {
            HashSizeValue = 32;
            Initialize();
        }

        public override void Initialize() {
            // unchecked is needed because these are constant expressions, which the compiler
            // checks for overflow.
            v1 = unchecked(P1 + P2);
            v2 = P2;
            v3 = 0;
            v4 = unchecked(0 - P1);
            buffered = 0;
            length = 0;
        }

        private static uint Rotl(uint x, int r) => (x << r) | (x >> (32 - r));
        private static uint Round(uint acc, uint input) => Rotl(acc + input * P2, 13) * P1;

        protected override void HashCore(byte[] array, int ibStart, int cbSize) {
            length += cbSize;
            while(cbSize > 0) {
                // Takes only as much as fits in the stripe; e.g. with 10 buffered and 20 arriving,
                // 6 complete the stripe, which is folded, and the other 14 start the next.
                int n = Math.Min(16 - buffered, cbSize);
                Buffer.BlockCopy(array, ibStart, buffer, buffered, n);
                buffered += n;
                ibStart += n;
                cbSize -= n;
                if(buffered == 16) {
                    v1 = Round(v1, BitConverter.ToUInt32(buffer, 0));
                    v2 = Round(v2, BitConverter.ToUInt32(buffer, 4));
                    v3 = Round(v3, BitConverter.ToUInt32(buffer, 8));
                    v4 = Round(v4, BitConverter.ToUInt32(buffer, 12));
                    // After each fold the buffer restarts, so HashFinal sees length modulo 16
                    // bytes; e.g. 37 bytes give two folded stripes and 5 left over.
                    buffered = 0;
                }
            }
        }

        protected override byte[] HashFinal() {
            // Under 16 bytes no stripe was ever folded, so the lanes are ignored and P5 starts the
            // hash.
            uint h = length >= 16 ? Rotl(v1, 1) + Rotl(v2, 7) + Rotl(v3, 12) + Rotl(v4, 18) : P5;
            h += (uint)length;
            int i = 0;
            // Leftover 4-byte words go first, then single bytes; e.g. 7 leftover bytes give one
            // word and three bytes.
            for(; i + 4 <= buffered; i += 4) {
                h = Rotl(h + BitConverter.ToUInt32(buffer, i) * P3, 17) * P4;
            }
            for(; i < buffered; i++) {
                h = Rotl(h + buffer[i] * P5, 11) * P1;
            }
            h ^= h >> 15;
            h *= P2;
            h ^= h >> 13;
            h *= P3;
            h ^= h >> 16;
            return new[] { (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h };
        }
    }
}
