// Stand-in for LZ4 (LZ4Codec): Wrap/Unwrap hand on to K4os.Compression.LZ4, with a header holding both lengths.
using System;
using K4os.Compression.LZ4;

namespace LZ4
{
    public static class LZ4Codec
    {
        /// <summary>Compresses to [original length][compressed length][LZ4 block], lengths as 4-byte little-endian ints.</summary>
        public static byte[] Wrap(byte[] inputBuffer)
        {
            var target = new byte[K4os.Compression.LZ4.LZ4Codec.MaximumOutputSize(inputBuffer.Length)];
            int packed = K4os.Compression.LZ4.LZ4Codec.Encode(inputBuffer, 0, inputBuffer.Length, target, 0, target.Length);
            var result = new byte[8 + packed];
            BitConverter.GetBytes(inputBuffer.Length).CopyTo(result, 0);
            BitConverter.GetBytes(packed).CopyTo(result, 4);
            Buffer.BlockCopy(target, 0, result, 8, packed);
            return result;
        }

        public static byte[] Unwrap(byte[] inputBuffer)
        {
            int length = BitConverter.ToInt32(inputBuffer, 0);
            int packed = BitConverter.ToInt32(inputBuffer, 4);
            var result = new byte[length];
            int decoded = K4os.Compression.LZ4.LZ4Codec.Decode(inputBuffer, 8, packed, result, 0, length);
            if (decoded != length)
            {
                throw new ArgumentException("LZ4: the data is not what Wrap wrote");
            }
            return result;
        }
    }
}
