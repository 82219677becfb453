using System;

namespace Syranex.Ata.Spec.Extensions
{
	public static class HexConversionExtensions
	{
		/// <summary>
		/// Parses this hex string representation and converts it to binary data.
		/// </summary>
		/// <param name="hexData">The hex string data.</param>
		/// <returns>Binary data.</returns>
		/// <exception cref="System.ArgumentException">Hex string contain an odd number of characters. Cannot convert unless the length is even. - hexData</exception>
		public static byte[] AsBytes(this string hexData)
		{
		    // Each byte needs two hex digits, so an odd length cannot be split into pairs.
		    if (hexData.Length % 2 != 0)
		    {
		        throw new ArgumentException("Hex string contain an odd number of characters. Cannot convert unless the length is even.", nameof(hexData));
		    }

		    var bytes = new byte[hexData.Length / 2];
		    for (var i = 0; i < hexData.Length / 2; i++)
		    {
		        var currentHex = hexData.Substring(i * 2, 2);
		        // A pair that is not valid hex makes byte.Parse throw FormatException.
		        bytes[i] = byte.Parse(currentHex, System.Globalization.NumberStyles.HexNumber);
		    }

		    return bytes;
		}

		/// <summary>
		/// Converts binary data into a hex string representation.
		/// </summary>
		/// <param name="rawData">The raw data.</param>
		/// <returns>Hex string.</returns>
		public static string AsHexString(this byte[] rawData)
		{
		    // BitConverter gives "0A-FF". Removing the dashes gives "0AFF", in uppercase with two
		    // digits per byte.
		    return BitConverter.ToString(rawData).Replace("-", string.Empty);
		}
	}
}
