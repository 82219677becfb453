using System;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Serialization
{
    /// <summary>
    /// Class for serializing TOC Trailers.
    /// </summary>
    public class TocTrailerSerializer
    {
        /// <summary>
        /// Deserializes the specified trailer.
        /// </summary>
        /// <param name="trailerData"> The trailer. </param>
        /// <param name="isShortToc"> True if Short TOC. </param>
        /// <returns> TOC trailer data. </returns>
        /// <exception cref="System.ArgumentNullException"> Argument(s) are null
        /// <paramref name="trailerData" />
        /// </exception>
        public TocTrailer Deserialize(byte[] trailerData, bool isShortToc = false)
        {
            if (trailerData == null) throw new ArgumentNullException(nameof(trailerData));
            // A short TOC trailer holds only the CRC. A full trailer has a record count followed
            // by the CRC.
            int expectedLength = isShortToc ? 2 : 4;

            if (trailerData.Length < expectedLength)
            {
                throw new ArgumentException(
                    "Not enough data provided to deserialize TocTrailer. " +
                    $"Expected {expectedLength} bytes; Received " +
                    $"{trailerData.Length} bytes.",
                    nameof(trailerData));
            }

            var trailer = new TocTrailer();

            int i = 0;
            if (!isShortToc)
            {
                trailer.RecordCount = trailerData.ParseUInt16(i);
                i += sizeof(ushort);
            }
            else
            {
                // A short TOC always describes exactly one record, so the count is implied instead
                // of stored.
                trailer.RecordCount = 1;
            }

            trailer.Crc = trailerData.ParseUInt16(i);
            return trailer;
        }

        /// <summary>
        /// Serializes the specified trailer.
        /// </summary>
        /// <param name="trailer">The trailer.</param>
        /// <param name="isShortToc">True if serializing short TOC.</param>
        /// <returns>
        /// Data.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"> Argument(s) are null
        /// <paramref name="trailer" />
        /// </exception>
        public byte[] Serialize(TocTrailer trailer, bool isShortToc = false)
        {
            if (trailer == null) throw new ArgumentNullException(nameof(trailer));

            // The sizes must match Deserialize. In short mode, RecordCount is not written at all.
            var outputSize = isShortToc ? 2 : 4;

            byte[] result = new byte[outputSize];

            int i = 0;
            if (!isShortToc)
            {
                result.SetUInt16(trailer.RecordCount, i);
                i += sizeof(ushort);
            }

            result.SetUInt16(trailer.Crc, i);

            return result;
        }
    }
}
