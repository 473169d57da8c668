namespace Unity.IO.Compression
{
    /// <summary>
    ///  Indicates whether to compress or decompress.  Given to GZipStream constructor.
    /// </summary>
    public enum CompressionMode
    {
        /// <summary>
        /// The explicit values make Decompress the default zero value.
        /// </summary>
        Decompress = 0,
        Compress = 1,
    }
}
