/*
 * Computes a 16-bit CRC with polynomial 0x1021, processed most significant bit first. It uses a
 * 256-entry table built once per instance. The register starts at the given initial value, 0xFFFF
 * by default, and no final XOR is applied.
 */
namespace Syranex.Ata.Spec.Utilities
{
    using System;
    using System.Linq;

    public class Crc16Ccitt
    {
        private const ushort Poly = 0x1021;
        private readonly ushort[] _table = new ushort[256];
        private readonly ushort _initialValue;

        public Crc16Ccitt(ushort initialValue = 0xFFFF)
        {
            _initialValue = initialValue;
            for (var i = 0; i < _table.Length; i++)
            {
                ushort temp = 0;
                // Each entry is the CRC of one byte value shifted into the high byte of a zero
                // register.
                var a = (ushort)(i << 8);
                for (var j = 0; j < 8; j++)
                {
                    if (((temp ^ a) & 0x8000) != 0)
                    {
                        temp = (ushort)((temp << 1) ^ Poly);
                    }
                    else
                    {
                        temp <<= 1;
                    }
                    a <<= 1;
                }
                _table[i] = temp;
            }
        }

        /// <summary>
        /// An empty array returns the initial value unchanged.
        /// </summary>
        public ushort ComputeChecksum(byte[] bytes) => bytes.Aggregate(_initialValue, CalculateCrc);

        private ushort CalculateCrc(ushort current, byte next) => (ushort)((current << 8) ^ _table[((current >> 8) ^ (0xFF & next))]);

        public byte[] ComputeChecksumBytes(byte[] bytes)
        {
            // The checksum is returned high byte first, whatever the machine's byte order.
            var ret = BitConverter.GetBytes(ComputeChecksum(bytes)).AsEnumerable();
            if (BitConverter.IsLittleEndian)
            {
                ret = ret.Reverse();
            }
            return ret.ToArray();
        }
    }
}
