/*
 * Deflate block kinds, numbered zero to two; default is Uncompressed.
 */
namespace Unity.IO.Compression
{
    enum BlockType
    {
        Uncompressed = 0,
        Static = 1,
        Dynamic = 2
    }
}
