/*
 * Holds a tag's table of contents settings: a parsed version, header and record descriptor sizes,
 * and flags. The constructor validates the version and both sizes before any property is set, so
 * an instance can only exist with allowed values.
 */
using Syranex.Ata.Spec.Data;
using System;
using System.Linq;

namespace Syranex.Ata.Spec.Model
{
    public class TableOfContents
    {
        /// <summary>
        /// The allowed descriptor sizes, including 0.
        /// </summary>
        private static readonly int[] ValidRecordDescriptorSizes = new[] { 0, 2, 3 };

        public TableOfContents(string version, byte headerSize, byte recordDescriptorSize, bool isReplacementTag, bool isTimestampIncluded, bool useLongPointers, bool isCrcWritten, bool isCorrectedTag)
        {
            // Version.TryParse needs at least major and minor parts: "1.0" passes, while "1" and
            // null fail with ArgumentException.
            if(!Version.TryParse(version, out var parsedVersion))
            {
                throw new ArgumentException("Unable to parse version.", nameof(version));
            }

            // Only 4 and 5 pass, so 3 and 6 both throw.
            if(headerSize < 4 || headerSize > 5)
            {
                throw new ArgumentOutOfRangeException(nameof(headerSize), "HeaderSize must be either 4 or 5.");
            }

            if(!ValidRecordDescriptorSizes.Contains(recordDescriptorSize))
            {
                // The message lists the allowed sizes, for example "Must be one of these:
                // [0,2,3]."
                throw new ArgumentOutOfRangeException(nameof(recordDescriptorSize), $"RecordDescriptorSize of {recordDescriptorSize} is not valid. Must be one of these: [{string.Join(",", ValidRecordDescriptorSizes)}].");
            }

            Version = parsedVersion;
            HeaderSize = headerSize;
            RecordDescriptorSize = recordDescriptorSize;
            IsReplacementTag = isReplacementTag;
            IsTimestampIncluded = isTimestampIncluded;
            UseLongPointers = useLongPointers;
            IsCrcWritten = isCrcWritten;
            IsCorrectedTag = isCorrectedTag;
        }

        public Version Version { get; }

        public byte HeaderSize { get; }

        public byte RecordDescriptorSize { get; }

        public bool IsReplacementTag { get; }

        public bool IsTimestampIncluded { get; }

        public bool UseLongPointers { get; }

        public bool IsCrcWritten { get; }

        public bool IsCorrectedTag { get; }
    }
}
