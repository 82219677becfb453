using System;
using Syranex.Ata.Spec.Data;

namespace Syranex.Ata.Spec.Extensions
{
	public static class RecordDataExtensions
	{
		/// <summary>
		/// Calculates the byte size of this record taking into account the header
		/// and all the TEIs in this record.
		/// </summary>
		/// <param name="record">The record containing the data.</param>
		/// <returns>Minimum record size</returns>
		public static ushort CalculateMinimumSize(this RecordData record)
		{
			// The size is counted in 16-bit words: header words, then the TEI text rounded up to
			// whole words, plus 1.
			var headerSize = record.CalculateHeaderSize();

			var teiSize = record.Content.AsTeiString().Length;

			if (record.Descriptor.TextEncoding == TextEncodingType.Ascii6Bit)
			{
				// Six-bit text packs four characters into three bytes
				teiSize = (int) Math.Ceiling(teiSize * .75);
			}

			// The byte count is rounded up to an even number so it divides into whole words.
			if (teiSize % 2 != 0)
			{
				++teiSize;
			}
			// Example: header 2, TEI 7 bytes rounded to 8, which is 4 words. The result is 2 + 4 +
			// 1 = 7.
			return (ushort) (headerSize + teiSize / 2 + 1);
		}

		/// <summary>
		/// Calculates the header size for the specified record.
		/// </summary>
		/// <param name="record">The record.</param>
		/// <returns>Record header size</returns>
		public static ushort CalculateHeaderSize(this RecordData record)
		{
			// Base header of 2, plus 2 more when a timestamp is present.
			ushort headerSize = 2;
			if (record.Timestamp.HasValue)
			{
				headerSize += 2;
			}

			return headerSize;
		}
	}
}
