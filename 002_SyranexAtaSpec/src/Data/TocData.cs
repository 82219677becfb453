/*
 * Presents a tag's table of contents as one flat object whose properties read and write through to
 * a TocHeader and a TocTrailer. Both parts are recreated lazily after being set to null, so
 * property access never meets a null part. TagFormat prefers an explicit header value and
 * otherwise infers the format from descriptor size and record count.
 */
using System;

namespace Syranex.Ata.Spec.Data
{
    public class TocData
    {
        private TocHeader _header ;
        private TocTrailer _trailer;

        public TocData(TocHeader header, TocTrailer trailer)
        {
            _header = header;
            _trailer = trailer;
        }

        public TocData() : this(new TocHeader(), new TocTrailer())
        {   
        }

        /// <summary>
        /// Reads Header.TagFormat directly rather than the inferred TagFormat below, so with no
        /// explicit format it returns false even when TagFormat reports SingleRecordBirth.
        /// </summary>
        public bool IsShortFormat => Header.IsShortFormat;

        public TocHeader Header
        {
            // Assigning null is allowed, and the next read replaces it with a fresh default
            // header.
            get => _header ?? (_header = new TocHeader());
            set => _header = value;
        }

        public TocTrailer Trailer
        {
            get => _trailer ?? (_trailer = new TocTrailer());
            set => _trailer = value;
        }

        public ushort Dsfid { get => Header.Dsfid; set => Header.Dsfid = value; }
        public Version Version { get => Header.Version; set => Header.Version = value; }

        public TagFormatType TagFormat
        {
            get
            {
                if (Header.TagFormat != null) return Header.TagFormat.Value;

                // Example: a default TocData has RecordDescriptorSize 2 and RecordCount 0, so it
                // reports MultiRecord. Setting RecordCount to 2 gives DualRecord, and a descriptor
                // size of 0 wins over both.
                if (RecordDescriptorSize == 0) return TagFormatType.SingleRecordBirth;
                if (RecordCount == 2) return TagFormatType.DualRecord;

                return TagFormatType.MultiRecord;
            }
            set => Header.TagFormat = value;
        }

        public byte AtaClassification { get => Header.AtaClassification; set => Header.AtaClassification = value; }
        public bool IsReplacementTag { get => Header.IsReplacementTag; set => Header.IsReplacementTag = value; }
        public bool IsTimestampIncluded { get => Header.IsTimestampIncluded; set => Header.IsTimestampIncluded = value; }
        public bool UseLongPointers { get => Header.UseLongPointers; set => Header.UseLongPointers = value; }
        public bool IsCrcWritten { get => Header.IsCrcWritten; set => Header.IsCrcWritten = value; }
        public bool IsCorrectedTag { get => Header.IsCorrectedTag; set => Header.IsCorrectedTag = value; }
        public byte HeaderSize { get => Header.HeaderSize; set => Header.HeaderSize = value; }
        public byte RecordDescriptorSize { get => Header.RecordDescriptorSize; set => Header.RecordDescriptorSize = value; }
        public uint AtaMemorySize { get => Header.AtaMemorySize; set => Header.AtaMemorySize = value; }
        public ushort RecordCount { get => Trailer.RecordCount; set => Trailer.RecordCount = value; }
        public ushort Crc { get => Trailer.Crc; set => Trailer.Crc = value; }

        public TocData Clone()
        {
            // The header copy is shallow, so both objects share the same immutable Version
            // instance.
            return new TocData {Header = Header.Clone(), Trailer = Trailer.Clone()};
        }
    }
}
