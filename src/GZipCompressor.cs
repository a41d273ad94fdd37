/*
 * Converts strings to and from gzip bytes in memory. The public methods handle UTF-8 encoding and
 * a MemoryStream, and pass the stream to private helpers that run SharpZipLib's gzip streams.
 * Decompress reverses Compress.
 */
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;

public static class GZipCompressor
{
    public static byte[] Compress(string rawString)
    {
        byte[] rawData = Encoding.UTF8.GetBytes(rawString);

        using (MemoryStream outputStream = new MemoryStream())
        {
            Compress(outputStream, rawData);
            // Disposing the gzip stream inside Compress writes out the remaining data, so the
            // array is taken only after that call returns.
            return outputStream.ToArray();
        }
    }

    public static string Decompress(byte[] compressedData)
    {
        using (MemoryStream outputStream = new MemoryStream())
        {
            Decompress(outputStream, compressedData);
            byte[] rawData = outputStream.ToArray();
            return Encoding.UTF8.GetString(rawData);
        }
    }

    private static void Compress(Stream stream, byte[] rawData)
    {
        using (GZipOutputStream gzipStream = new GZipOutputStream(stream))
        {
            gzipStream.Write(rawData, 0, rawData.Length);
        }
    }

    private static void Decompress(Stream stream, byte[] compressedData)
    {
        // Output is copied in 4096-byte chunks until Read returns 0 at the end of the gzip data.
        byte[] buffer = new byte[4096];

        using (MemoryStream inputStream = new MemoryStream(compressedData))
        {
            using (GZipInputStream gzipStream = new GZipInputStream(inputStream))
            {
                int bytesRead;
                while ((bytesRead = gzipStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    stream.Write(buffer, 0, bytesRead);
                }
            }
        }
    }
}
