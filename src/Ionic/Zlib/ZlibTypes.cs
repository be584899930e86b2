/*
 * Enums for the deflate engine and its streams. They cover the direction of a stream, the
 * compression strategy, how far to flush, and internal states that track block progress, the
 * deflate speed flavor and the stream's framing format.
 */
namespace Ionic.Zlib
{
    /// <summary>
    /// Reports how far compressing the current block has got, from needing more input to having
    /// finished the final block.
    /// </summary>
    internal enum BlockState
    {
        NeedMore = 0,
        BlockDone = 1,
        FinishStarted = 2,
        FinishDone = 3,
    }

    public enum CompressionMode
    {
        Compress = 0,
        Decompress = 1,
    }

    public enum CompressionStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }

    internal enum DeflateFlavor
    {
        Store = 0,
        Fast = 1,
        Slow = 2,
    }

    /// <summary>
    /// Chooses how much buffered output a write pushes out. Finish ends the stream.
    /// </summary>
    public enum FlushType
    {
        None = 0,
        Partial = 1,
        Sync = 2,
        Full = 3,
        Finish = 4,
    }

    /// <summary>
    /// Tags for ZLIB, raw DEFLATE or GZIP framing. The values are used only as distinct tags.
    /// </summary>
    internal enum ZlibStreamFlavor
    {
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952,
    }
}
