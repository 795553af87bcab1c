// Stand-in for the platform's string compression (VALNEVIK.Huxley.Utilities.Compression): text is stored
// as the base-64 of its GZip-compressed UTF-8 bytes.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace VALNEVIK.Huxley.Utilities.Compression
{
    public static class StringCompressor
    {
        public static string Decompress(string compressedText)
        {
            using (var input = new GZipStream(new MemoryStream(Convert.FromBase64String(compressedText)), CompressionMode.Decompress))
            using (var reader = new StreamReader(input, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
