namespace HTTP.Zlib
{
    /// <summary>
    /// Describes whether the <c>ZlibCodec</c> compresses or decompresses.  
    /// </summary>
    public enum CompressionMode
    {
        Compress = 0,
        Decompress = 1,
    }

    public enum CompressionStrategy
    {
        DEFAULT = 0,
        FILTERED = 1,
        HUFFMAN_ONLY = 2,
    }

    /// <summary>
    /// An enum to specify the expected "flavor" of the compressed data.
    /// </summary>
    internal enum ZlibStreamFlavor
    {
        /// <summary>
        /// Flavor values do not start at zero, so the default of this enum is not a named flavor.
        /// </summary>
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952,
    }
}
