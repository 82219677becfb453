using System.Collections.Generic;
using Syranex.Ata.Spec.Data;

namespace Syranex.Ata.Spec.Operations
{
    /// <summary>
    /// Object representing the processed results of a <see cref="ReadUserBankOperation.Invoke"/>.
    /// </summary>
    public class ReadUserBankResult
    {
        /// <summary>
        /// Keyed by the same TOC and record objects that were read, so lookups find a value only
        /// for those instances.
        /// </summary>
        private readonly IDictionary<object,ushort> _calculatedCrcs;

        internal ReadUserBankResult(TocData toc, IEnumerable<RecordData> records, IDictionary<object,ushort> calculatedCrcs)
        {
            _calculatedCrcs = calculatedCrcs;
            TableOfContents = toc;
            DataRecords = new List<RecordData>(records);
        }

        /// <summary>
        /// TOC data read off of the tag.
        /// </summary>
        public TocData TableOfContents { get; }

        /// <summary>
        /// Record data read off of the tag.
        /// </summary>
        public IList<RecordData> DataRecords { get; }

        /// <summary>
        /// Returns true if the TOC CRC is correct and false if it is not.
        /// </summary>
        public bool IsCrcCorrect(TocData toc)
        {
            // Returns false for a TOC that was not part of this read, even if its contents match.
            return toc != null && _calculatedCrcs.TryGetValue(toc, out var crc) && crc == toc.Crc;
        }

        /// <summary>
        /// Returns true if the record CRC is correct and false if it is not.
        /// </summary>
        public bool IsCrcCorrect(RecordData record)
        {
            return record != null && _calculatedCrcs.TryGetValue(record, out var crc) && crc == record.Crc;
        }

        /// <summary>
        /// Gets the calculated CRC for a specified TOC/record.
        /// </summary>
        /// <param name="key">The TOC/record that we are retrieving the CRC for.</param>
        public ushort GetCalculatedCrc(object key)
        {
            // A key with no calculated CRC gives 0, which is not told apart from a real CRC of 0.
            return _calculatedCrcs.TryGetValue(key, out var crc) ? crc : (ushort)0;
        }
    }
}
