/*
 * Encrypts and decrypts whole streams with 128-bit AES in CBC mode with PKCS7 padding under a
 * password. EncryptStream writes 16 random bytes first, which serve as both the PBKDF2 salt and
 * the IV, followed by the ciphertext of the whole input read from its start. DecryptStream reads
 * those 16 bytes back to rebuild the same key and IV, then decrypts the rest into the output.
 */
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace PritaNix {
    internal static class CasualEncryptor {
        #region Encryption/Decryption
        public static void EncryptStream(Stream streamIn, Stream streamOut, string password) {
            using(AesManaged aes = new AesManaged()) {
                aes.BlockSize = 128;
                aes.KeySize = 128;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                var salt = new byte[16];
                var rng = new RNGCryptoServiceProvider();
                rng.GetNonZeroBytes(salt);

                // PBKDF2 with 1000 iterations turns the password and salt into a 16-byte key, so
                // the same password and stored salt always yield the same key.
                var deriveBytes = new Rfc2898DeriveBytes(password, salt, 1000);
                var key = deriveBytes.GetBytes(16);
                aes.Key = key;
                aes.IV = salt;
                
                // The salt goes out in clear ahead of the ciphertext, forming the header that
                // DecryptStream reads back.
                streamOut.Write(salt, 0, 16);
                // Leaving this using block writes the final padded block.
                using(var cs = new CryptoStream(streamOut, aes.CreateEncryptor(aes.Key, aes.IV), CryptoStreamMode.Write)) {
                    int c;
                    var buffer = new byte[4096];
                    streamIn.Seek(0, SeekOrigin.Begin);
                    while((c = streamIn.Read(buffer, 0, 4096)) > 0) {
                        cs.Write(buffer, 0, c);
                    }
                }
            }
        }
        public static void DecryptStream(Stream streamIn, Stream streamOut, string password) {
            streamIn.Seek(0, SeekOrigin.Begin);
            using(AesManaged aes = new AesManaged()) {
                aes.BlockSize = 128;
                aes.KeySize = 128;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                var salt = new byte[16];
                // Input shorter than the 16-byte header cannot be decrypted and is rejected.
                if(16 != streamIn.Read(salt, 0, 16)) {
                    throw new InvalidDataException("streamIn.Length");
                }
                aes.IV = salt;
                var deriveBytes = new Rfc2898DeriveBytes(password, salt, 1000);
                var key = deriveBytes.GetBytes(16);
                aes.Key = key;
                
                using(var cs = new CryptoStream(streamIn, aes.CreateDecryptor(aes.Key, aes.IV), CryptoStreamMode.Read)) {
                    int c;
                    var buffer = new byte[4096];
                    while((c = cs.Read(buffer, 0, 4096)) > 0) {
                        streamOut.Write(buffer, 0, c);
                    }
                    // The output is rewound so the caller can read the plaintext from its start,
                    // so streamOut must be seekable.
                    streamOut.Seek(0, SeekOrigin.Begin);
                }
            }
        }
        #endregion
    }
}
