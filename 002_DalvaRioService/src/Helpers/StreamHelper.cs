/*
 * Copies a stream's remaining bytes into a new array through a MemoryStream, either synchronously
 * or asynchronously; the input is neither rewound nor disposed, so it stays with the caller.
 */
using System.IO;
using System.Threading.Tasks;

namespace DalvaRio.Service.Helpers
{
    public static class StreamHelper
    {
        /// <summary>
        /// Reads the stream from its current position to the end.
        /// </summary>
        public static byte[] StreamToByte(Stream input)
        {
            using (var memoryStream = new MemoryStream())
            {
                input.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        public async static Task<byte[]> StreamToByteAsync(Stream input)
        {
            using (var memoryStream = new MemoryStream())
            {
                // As in StreamToByte, reading starts at the current position, so a stream already
                // read to its end yields an empty array.
                await input.CopyToAsync(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
