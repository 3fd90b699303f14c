// Stand-in for the third-party miniLZO compressor that DataTransfer was built with, which is not
// in the tree: the same calls, with the work handed to the framework's Deflate. Both ends of every
// connection are DataTransfer, so they agree on the format.
using System;
using System.IO;
using System.IO.Compression;

namespace DataTransfer.Compressor
{
    public class MiniLZO : IDisposable
    {
        public void Compress(ref byte[] Source, out byte[] Destination)
        {
            using (MemoryStream Output = new MemoryStream())
            {
                using (DeflateStream Deflate = new DeflateStream(Output, CompressionMode.Compress))
                {
                    Deflate.Write(Source, 0, Source.Length);
                }
                Destination = Output.ToArray();
            }
        }

        /// <summary>
        /// Fills Destination, which the caller sized to the uncompressed length.
        /// </summary>
        public void Decompress(ref byte[] Source, ref byte[] Destination)
        {
            using (DeflateStream Inflate = new DeflateStream(new MemoryStream(Source), CompressionMode.Decompress))
            {
                int Read = 0;
                int Count;
                while (Read < Destination.Length && (Count = Inflate.Read(Destination, Read, Destination.Length - Read)) > 0)
                {
                    Read += Count;
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
