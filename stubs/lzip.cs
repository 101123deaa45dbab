// Stand-in for the lzip compression plug-in (a global static class): buffers as zlib streams, done by
// .NET's System.IO.Compression.ZLibStream. A buffer that is not a zlib stream decompresses to null.
using System.IO;
using System.IO.Compression;

public static class lzip
{
    // level 0..9 as zlib counts it.
    public static byte[] compressBuffer(byte[] data, int level)
    {
        var compressionLevel = level <= 0 ? CompressionLevel.NoCompression
            : level <= 3 ? CompressionLevel.Fastest
            : level <= 8 ? CompressionLevel.Optimal
            : CompressionLevel.SmallestSize;
        using (var output = new MemoryStream())
        {
            using (var zlib = new ZLibStream(output, compressionLevel, true))
                zlib.Write(data, 0, data.Length);
            return output.ToArray();
        }
    }

    public static byte[] decompressBuffer(byte[] data)
    {
        try
        {
            using (var input = new MemoryStream(data))
            using (var zlib = new ZLibStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                zlib.CopyTo(output);
                return output.ToArray();
            }
        }
        catch (InvalidDataException)
        {
            return null;
        }
    }
}
