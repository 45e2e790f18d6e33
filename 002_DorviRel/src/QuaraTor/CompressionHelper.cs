/*
 * Wraps DotNetZip's GZipStream to gzip a byte array in memory at best compression and to inflate
 * one back. Both methods return null for null input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Ionic.Zlib;

namespace QuaraTor
{
    public class CompressionHelper
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] GZipCompress(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            using (MemoryStream ms = new MemoryStream())
            {

                using (GZipStream zip = new Ionic.Zlib.GZipStream(ms, CompressionMode.Compress, CompressionLevel.BestCompression))
                {

                    zip.Write(data, 0, data.Length);

                }
                // ToArray is called only after the GZipStream is disposed, so the gzip trailer is
                // flushed into ms. MemoryStream.ToArray still works after the stream has been
                // closed.
                return ms.ToArray();
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] GZipDeCompress(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            // An empty array returns an empty result without reaching the decompressor, which
            // would otherwise find no gzip header to read.
            if (data.Length == 0)
            {
                return new byte[0];
            }

            using (MemoryStream input = new MemoryStream(data))
            using (MemoryStream ms = new MemoryStream())
            {

                using (GZipStream zip = new Ionic.Zlib.GZipStream(input, CompressionMode.Decompress))
                {
                    // CopyTo keeps reading decompressed data until the gzip stream ends. Input
                    // that is not valid gzip makes this read throw.
                    zip.CopyTo(ms);
                }
                return ms.ToArray();
            }

        }

    }
}
