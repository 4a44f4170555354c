namespace EvbeTec {
    /// <summary>
    /// The decoder of the values the code keeps hidden (the key file and the service account id).
    /// It is not written here: it decrypts nothing, so those values stay hidden.
    /// </summary>
    internal static class EncryptionUtil {
        public static bool TryDecrypt(byte[] data, string password, out byte[] result) {
            result = null;
            return false;
        }
    }
}
