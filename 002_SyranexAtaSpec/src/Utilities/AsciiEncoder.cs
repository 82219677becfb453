/*
 * Converts text to and from a packed 6-bit character code in which four characters fill three
 * bytes. A static table maps each code to a character, and its inverse maps characters back.
 * Encode pads the text with NUL to a multiple of four characters before packing. Decode pads the
 * bytes with zeros to a multiple of three before unpacking, so decoded text can end in padding
 * NULs unless decoding stops at the first one.
 */
namespace Syranex.Ata.Spec.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class AsciiEncoder
    {
        private static readonly Dictionary<byte, char> ByteToCharLookupTable;
        private static readonly Dictionary<char, byte> CharToByteLookupTable;

        static AsciiEncoder()
        {
            ByteToCharLookupTable = new Dictionary<byte, char>
            {
                {0, '\0'}, {32, ' '}, {33, '!'}, {34, '"'}, {35, '#'}, {36, '$'}, {37, '%'}, {38, '&'}, {39, '\''}, {40, '('}, {41, ')'},
                {42, '*'}, {43, '+'}, {44, ','}, {45, '-'}, {46, '.'}, {47, '/'}, {48, '0'}, {49, '1'}, {50, '2'}, {51, '3'}, {52, '4'},
                {53, '5'}, {54, '6'}, {55, '7'}, {56, '8'}, {57, '9'}, {58, ':'}, {59, ';'}, {60, '<'}, {61, '='}, {62, '>'}, {63, '?'},
                {1, 'A'}, {2, 'B'}, {3, 'C'}, {4, 'D'}, {5, 'E'}, {6, 'F'}, {7, 'G'}, {8, 'H'}, {9, 'I'}, {10, 'J'}, {11, 'K'}, {12, 'L'},
                {13, 'M'}, {14, 'N'}, {15, 'O'}, {16, 'P'}, {17, 'Q'}, {18, 'R'}, {19, 'S'}, {20, 'T'}, {21, 'U'}, {22, 'V'}, {23, 'W'},
                {24, 'X'}, {25, 'Y'}, {26, 'Z'}, {27, '['}, {28, '\\'}, {29, ']'}, {30, '^'}, {31, '_'}
            };
            // The table has one entry for each code from 0 to 63 and no repeated characters, so
            // the inversion loses nothing.
            CharToByteLookupTable = ByteToCharLookupTable.ToDictionary(i => i.Value, i => i.Key);
        }

        public static string Decode(byte[] rawBytes, bool returnOnNullCharacter = true)
        {
            if (rawBytes.Length % 3 != 0)
            {
                var newBytes = new byte[rawBytes.Length + (3 - rawBytes.Length % 3)];
                rawBytes.CopyTo(newBytes, 0);
                rawBytes = newBytes;
            }
            var result = new StringBuilder();
            for (var i = 0; i < rawBytes.Length; i += 3)
            {
                // Bits are read most significant first: the top six bits of byte 0 form the first
                // code, its low two bits begin the second code, and so on across all three bytes.
                var curBytes = new[] { (byte)(rawBytes[i] >> 2), (byte)((rawBytes[i] & 0x03) << 4 | rawBytes[i + 1] >> 4), (byte)((rawBytes[i + 1] & 0x0F) << 2 | rawBytes[i + 2] >> 6), (byte)(rawBytes[i + 2] & 0x3F) };
                foreach (var curByte in curBytes)
                {
                    if (!ByteToCharLookupTable.TryGetValue(curByte, out var c))
                    {
                        c = '\0';
                    }
                    // By default decoding ends at the first NUL code, which drops everything after
                    // a field separator; EpcSerializer passes false so that it keeps reading.
                    if (returnOnNullCharacter && c == '\0')
                    {
                        return result.ToString();
                    }
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        public static byte[] Encode(string text, byte invalidCharacterDecoding = 0)
        {
            var originalLength = text.Length;
            if (text.Length % 4 != 0)
            {
                text = text.PadRight(text.Length + (4 - text.Length % 4), '\0');
            }
            // Characters missing from the table become invalidCharacterDecoding, which defaults to
            // zero, the NUL code.
            var rawBytes = text.ToCharArray().Select(c => GetByte(c, invalidCharacterDecoding)).ToArray();
            var result = Enumerable.Empty<byte>();
            for (var i = 0; i < rawBytes.Length; i += 4)
            {
                var curBytes = new[] { (byte)(rawBytes[i] << 2 | rawBytes[i + 1] >> 4), (byte)(rawBytes[i + 1] << 4 | rawBytes[i + 2] >> 2), (byte)(rawBytes[i + 2] << 6 | rawBytes[i + 3]) };
                result = result.Concat(curBytes);
            }
            // The padding bytes are cut off: 5 characters pad to 8, pack into 6 bytes, and ceil(5
            // × 0.75) = 4 bytes are returned.
            return result.Take((int)Math.Ceiling(originalLength * 0.75)).ToArray();
        }

        private static byte GetByte(char character, byte invalidCharacterDecoding)
        {
            return !CharToByteLookupTable.TryGetValue(character, out var b) ? invalidCharacterDecoding : b;
        }
    }
}
