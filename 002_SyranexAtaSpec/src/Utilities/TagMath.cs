/*
 * Computes word offsets for a tag memory layout. The first three descriptors are packed back to
 * back. From the fourth onward, each descriptor starts on a block boundary, measured from the
 * block the section begins in, which blockOffset locates. These offsets place the header,
 * descriptors, trailer and records, and they build the bytes that the table of contents CRC
 * covers.
 */
namespace Syranex.Ata.Spec.Utilities
{
    using System.Collections.Generic;
    using System.Linq;
    using Syranex.Ata.Spec.Data;
    using Extensions;

    internal static class TagMath
    {
        internal static int GetDescriptorSectionLength(int recordSize, int numRecords, int blockSize = 1, int blockOffset = 0)
        {
            if (blockSize == 1 || numRecords < 4)
            {
                return recordSize * numRecords;
            }
            numRecords = numRecords - 3;
            // Padded from the start of the block the descriptors begin in (blockOffset words into it).
            var firstRecords = recordSize * 3 + blockOffset;
            // If the end is already on a block boundary, a whole extra block is added.
            firstRecords += blockSize - firstRecords % blockSize;
            var paddingBetween = blockSize - recordSize % blockSize;
            firstRecords += numRecords * recordSize;
            firstRecords += paddingBetween * (numRecords - 1);
            // Example with size 5, 5 records, block 8 and offset 2: 17 rounds up to 24, adding 2 ×
            // 5 and 3 padding gives 37, and subtracting 2 gives 35.
            return firstRecords - blockOffset;
        }

        internal static int GetDescriptorAddress(int recordIndex, int recordSize, int blockSize = 1, int blockOffset = 0)
        {
            if (blockSize == 1 || recordIndex < 3)
            {
                return recordIndex * recordSize;
            }
            recordIndex = recordIndex - 3;
            // With the same inputs, descriptor 3 lands at 24 − 2 = 22 and descriptor 4 at 30,
            // ending exactly at the section length of 35; each later descriptor moves forward by a
            // whole number of blocks.
            var firstSet = 3 * recordSize + blockOffset;
            firstSet = firstSet + blockSize - firstSet % blockSize;
            var paddingBetween = recordSize + blockSize - recordSize % blockSize;
            firstSet = firstSet + recordIndex * paddingBetween;
            return firstSet - blockOffset;
        }

        internal static IDictionary<object, int> GetObjectPositions(TagData tagData, int blockSize)
        {
            var positions = new Dictionary<object, int>
            {
                { tagData.TableOfContents.Header, 0 }
            };
            if (tagData.TableOfContents.IsShortFormat)
            {
                if (tagData.TableOfContents.IsCrcWritten)
                {
                    // In short format the trailer is placed only when a CRC is written, and it
                    // goes in the last word; in long format it goes in the second-to-last word.
                    positions.Add(tagData.TableOfContents.Trailer, System.Convert.ToInt32(tagData.TableOfContents.AtaMemorySize - 1));
                }
            }
            else
            {
                positions.Add(tagData.TableOfContents.Trailer, System.Convert.ToInt32(tagData.TableOfContents.AtaMemorySize - 2));
            }
            var tocSize = tagData.TableOfContents.HeaderSize;
            // Descriptors follow the header, so the header's overhang into its last block is the
            // offset that descriptor padding counts from.
            var descriptorPaddingOffset = tocSize % blockSize;
            for (var ctr = 0; ctr < tagData.Records.Count; ctr++)
            {
                var record = tagData.Records[ctr];
                if (!tagData.TableOfContents.IsShortFormat)
                {
                    var descriptorAddress = GetDescriptorAddress(ctr, tagData.TableOfContents.RecordDescriptorSize, blockSize, descriptorPaddingOffset);
                    positions.Add(record.Descriptor, descriptorAddress + tocSize);
                }
                positions.Add(record, record.Descriptor.RecordAddress);
            }
            return positions;
        }
        
        internal static byte[] GetTocCrcData(TocData toc, IList<RecordData> records, int blockSize, IReadOnlyDictionary<object, byte[]> cache)
        {
            if (toc.IsShortFormat)
            {
                return GetShortFormatCrcData(toc, records, cache);
            }
            var pointerSize = toc.UseLongPointers ? 5 : 4;
            var tocDescriptorPadding = pointerSize % blockSize;
            // The length in words covers the header, the descriptor section and one final word for
            // the record count, and it is doubled to get bytes. Each descriptor is copied past the
            // pointer words.
            var result = new byte[(toc.HeaderSize + 1 + GetDescriptorSectionLength(toc.RecordDescriptorSize, toc.RecordCount, blockSize, tocDescriptorPadding)) * 2];
            cache[toc.Header].CopyTo(result, 0);
            for (var ctr = 0; ctr < records.Count; ctr++)
            {
                var descriptor = records[ctr].Descriptor;
                var descriptorBytes = cache[descriptor];
                var descriptorAddress = GetDescriptorAddress(ctr, toc.RecordDescriptorSize, blockSize, tocDescriptorPadding) + pointerSize;
                descriptorBytes.CopyTo(result, descriptorAddress * 2);
            }
            result.SetUInt16(toc.RecordCount, result.Length - 2);
            return result;
        }

        private static byte[] GetShortFormatCrcData(TocData toc, IEnumerable<RecordData> records, IReadOnlyDictionary<object, byte[]> cache)
        {
            // In short format the CRC covers only the header bytes followed by the first record's
            // bytes, so records must not be empty.
            var header = cache[toc.Header];
            var firstRecord = cache[records.First()];
            return header.Concat(firstRecord).ToArray();
        }
    }
}
