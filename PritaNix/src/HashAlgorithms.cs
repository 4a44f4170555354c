namespace PritaNix {
    /// <summary>
    /// The hash kinds of the hash window, in the order of its list; any other value means MD5.
    /// </summary>
    internal enum HashAlgorithms {
        MD5,
        SHA1,
        SHA256,
        SHA384,
        SHA512,
        XXHash32,
        XXHash64,
    }
}
