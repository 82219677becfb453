/*
 * Table-of-contents header fields with defaults for a new header. TagFormat is nullable so that an
 * unset format can be told apart from MultiRecord, whose value is zero.
 */
using System;

namespace Syranex.Ata.Spec.Data
{
    public class TocHeader
    {
        public ushort Dsfid { get; set; } = 0x1E00;
        public Version Version { get; set; }

        public byte AtaClassification { get; set; } = 0x01;

        public TagFormatType? TagFormat { get; set; }
        public bool IsReplacementTag { get; set; }
        public bool IsTimestampIncluded { get; set; }

        /// <summary>
        /// A null TagFormat counts as not short.
        /// </summary>
        public bool IsShortFormat => (TagFormat == TagFormatType.SingleRecordBirth ||
                   TagFormat == TagFormatType.SingleRecordUtility);

        public bool UseLongPointers { get; set; }
        public bool IsCrcWritten { get; set; }
        public bool IsCorrectedTag { get; set; }

        public byte HeaderSize { get; set; } = 4;

        public byte RecordDescriptorSize { get; set; } = 2;

        public uint AtaMemorySize { get; set; }

        /// <summary>
        /// Shallow copy, so Version is shared with the clone.
        /// </summary>
        public TocHeader Clone()
        {
            return (TocHeader) MemberwiseClone();
        }
    }
}
