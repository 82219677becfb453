// Stand-in (stubs/): hex data for commands, part of the stand-in for the reader vendor's ASCII-protocol SDK.
namespace TechnologySolutions.Rfid.AsciiProtocol
{
    using System;
    using System.Linq;

    /// <summary>
    /// A block of data held as hex text.
    /// </summary>
    public class DataBlock
    {
        /// <summary>
        /// Creates the block from hex text; throws FormatException on a character that is not hex.
        /// </summary>
        /// <param name="hex">The hex text.</param>
        public DataBlock(string hex)
        {
            if (hex == null)
            {
                throw new ArgumentNullException(nameof(hex));
            }

            if (!hex.All(Uri.IsHexDigit))
            {
                throw new FormatException($"'{hex}' is not hex.");
            }

            Base16 = hex.ToUpperInvariant();
        }

        /// <summary>
        /// Creates the block from bytes.
        /// </summary>
        /// <param name="data">The bytes.</param>
        public DataBlock(byte[] data)
        {
            Base16 = SimulatedTag.ToHex(data);
        }

        /// <summary>
        /// Gets the data as upper-case hex.
        /// </summary>
        public string Base16 { get; }

        /// <summary>
        /// Gets the length in bits, four per hex digit.
        /// </summary>
        public int LengthBits => Base16.Length * 4;

        /// <summary>
        /// Gets the length in 16-bit words, a part word counting as one.
        /// </summary>
        public int LengthWords => (LengthBits + 15) / 16;
    }
}
