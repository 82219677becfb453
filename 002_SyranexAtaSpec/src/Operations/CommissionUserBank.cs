/*
 * Turns a TagData model into the RFID writes, and optionally permanent block locks, that lay out
 * the user memory bank for a given TagProfile, then runs them through the retry loop inherited
 * from OperationBase. BuildRfidActions first mutates the model in a fixed order: TOC counts and
 * usable size, timestamps, record sizes, then record addresses counted down from the top of
 * memory. Object positions are then gathered into a cache keyed by model object. Each entry is
 * filled with serialized bytes, and CRCs are patched into those bytes in place. Write actions come
 * from every cache entry, and lock actions are derived from the same cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Exceptions;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Rfid;
using Syranex.Ata.Spec.Serialization;
using Syranex.Ata.Spec.Utilities;

namespace Syranex.Ata.Spec.Operations
{
    public class CommissionUserBank : OperationBase
    {
        /// <summary>
        /// Serializers and the CRC calculator are created once per instance and reused by every
        /// BuildRfidActions call.
        /// </summary>
        public CommissionUserBank(IRfidClient client, bool shouldPermalockBlocks = false)
            : base(client)
        {
            ShouldPermalockBlocks = shouldPermalockBlocks;

            TocHeaderSerializer = new TocHeaderSerializer();
            TocTrailerSerializer = new TocTrailerSerializer();
            DataRecordSerializer = new DataRecordSerializer();
            RecordDescriptorSerializer = new RecordDescriptorSerializer();
            CrcCalculator = new Crc16Ccitt(0xFFFF);
        }

        /// <summary>
        /// Read each time actions are built, so changing it after construction affects later calls;
        /// it has no effect when the profile reports AutoLocks.
        /// </summary>
        public bool ShouldPermalockBlocks { get; set; }

        private TocHeaderSerializer TocHeaderSerializer { get; }

        private DataRecordSerializer DataRecordSerializer { get; }

        private TocTrailerSerializer TocTrailerSerializer { get; }

        private RecordDescriptorSerializer RecordDescriptorSerializer { get; }

        private Crc16Ccitt CrcCalculator { get; }

        /// <summary>
        /// All actions are built, and tagData mutated, before any of them runs; cancellation is
        /// honoured between attempts, not during one.
        /// </summary>
        public async Task InvokeAsync(EpcTidData epcTidData, TagData tagData, TagProfile tagProfile, Action<RfidActionInfo> rfidCallback, CancellationToken cancellationToken)
        {
            var actions = BuildRfidActions(epcTidData, tagData, tagProfile);
            
            await RunActionsAsync(actions, rfidCallback, cancellationToken);
        }

        /// <summary>
        /// Mutates tagData as a side effect; the returned sequence is lazy and is only enumerated
        /// when the actions are run.
        /// </summary>
        public IEnumerable<IRfidAction> BuildRfidActions(EpcTidData epcTidData, TagData tagData, TagProfile tagProfile)
        {
            var dataCache = PrepareModel(tagData, tagProfile);

            return CreateActions(epcTidData, tagData, tagProfile, dataCache);
        }

        /// <summary>
        /// The step order matters: addresses depend on the sizes, which in single-record format
        /// also decide IsCrcWritten, and serialization and CRCs need positions and sizes already
        /// final.
        /// </summary>
        private IDictionary<object, WrittenObject> PrepareModel(TagData data, TagProfile tagProfile)
        {
            UpdateToc(data, tagProfile);
            SetRecordTimestamps(data);
            UpdateRecordSizes(data, tagProfile);
            UpdateRecordAddresses(data, tagProfile.BlockSize);
            
            // Keys are the model objects themselves (header, trailer, descriptors, records), which
            // the serialize and CRC steps look up to fill in bytes.
            var dataCache = TagMath.GetObjectPositions(data, tagProfile.BlockSize).ToDictionary(x => x.Key, x => new WrittenObject { Position = x.Value });

            SerializeObjects(data, dataCache);
            CalculateCrcs(data, tagProfile.BlockSize, dataCache);
            
            return dataCache;
        }

        private static void UpdateToc(TagData data, TagProfile tagProfile)
        {
            // Convert.ToUInt16 throws OverflowException if there are more than 65535 records.
            data.TableOfContents.RecordCount = Convert.ToUInt16(data.Records.Count);

            var epcExtensionSize = 0;
            if (tagProfile.IsEpcExtensible)
            {
                // Four hex characters make one 16-bit word.
                var epcWordCount = data.Epc.AsHexString().Length / 4;
                if (epcWordCount > tagProfile.EpcBankSize)
                {
                    // The overflow beyond the EPC bank is rounded up to whole allocation units,
                    // e.g. 10 words with a bank of 8 and allocation 4 gives ceil(2/4)*4 = 4.
                    epcExtensionSize = (int)Math.Ceiling(((double)(epcWordCount - tagProfile.EpcBankSize)) / tagProfile.EpcAllocationSize) * tagProfile.EpcAllocationSize;
                }
            }

            // Space taken by the EPC extension is removed from what the ATA layout may use; with
            // no extension the whole user bank size is used.
            data.TableOfContents.AtaMemorySize = tagProfile.UserBankSize - (ushort)epcExtensionSize;
        }

        private static void SetRecordTimestamps(TagData data)
        {
            // With timestamps disabled in the TOC, any existing record timestamps are cleared.
            if (!data.TableOfContents.IsTimestampIncluded)
            {
                foreach (var recordData in data.Records.Where(r => r.Timestamp.HasValue))
                {
                    recordData.Timestamp = null;
                }

                return;
            }

            // One UtcNow value is shared by all records stamped in this call; records that already
            // carry a timestamp keep it.
            var now = DateTime.UtcNow;
            foreach (var recordData in data.Records.Where(r => !r.Timestamp.HasValue))
            {
                recordData.Timestamp = now;
            }
        }

        private IEnumerable<IRfidAction> CreateActions(EpcTidData epcTidData, TagData tagData, TagProfile tagProfile, IDictionary<object, WrittenObject> dataCache)
        {
            // One or more write actions per cache entry, built from its position and serialized
            // bytes in the user bank.
            var writeActions = dataCache.Values.SelectMany(entry => ActionHelper.CreateWriteActions(Client, epcTidData, Bank.User, entry.Position, entry.Data));

            // Locking is skipped when not requested or when the profile reports AutoLocks.
            if (!ShouldPermalockBlocks || tagProfile.AutoLocks)
            {
                return writeActions;
            }

            var lockActions = CreateLockActions(epcTidData, tagData, tagProfile, dataCache);

            return writeActions.Concat(lockActions);
        }

        private IEnumerable<IRfidAction> CreateLockActions(EpcTidData epcTidData, TagData tagData, TagProfile tagProfile, IDictionary<object, WrittenObject> dataCache)
        {
            // Short format has no per-block locking: only SingleRecordBirth locks the whole user
            // bank, and other short formats get no lock actions.
            if (tagData.TableOfContents.IsShortFormat)
            {
                if (tagData.TableOfContents.TagFormat != TagFormatType.SingleRecordBirth)
                {
                    return Enumerable.Empty<IRfidAction>();
                }

                return new IRfidAction[] { new LockBankAction(Client, epcTidData, Bank.User) };
            }

            // Contiguous block ranges are split into pieces no larger than the client's
            // MaxBlocksPerLock before becoming lock actions.
            return CalculateLockRanges(tagData, tagProfile.BlockSize, dataCache)
                .SelectMany(r => r.Split(Client.MaxBlocksPerLock, true))
                .Select(range => new LockBlockAction(Client, epcTidData, range.Start, range.Length));
        }
        
        private static IEnumerable<Range> CalculateLockRanges(TagData tagData, int blockSize, IDictionary<object, WrittenObject> dataCache)
        {
            // Word indices map to block numbers by integer division, then are deduplicated and
            // sorted; with blockSize 4, words 0 to 9 give blocks 0, 1 and 2.
            var blockPositions = CalculateLockedWords(tagData, dataCache).SelectMany(r => r.Indices).Select(i => i / blockSize).Distinct().OrderBy(r => r).ToList();

            if (blockPositions.Count == 0)
            {
                return Enumerable.Empty<Range>();
            }
            
            // Runs of consecutive blocks are merged into start and length pairs keyed by start;
            // blocks 0,1,2,5,6 become (0,3) and (5,2).
            var ranges = new Dictionary<int, int>();
            var currentStart = blockPositions[0];
            ranges.Add(currentStart, 1);
            for (var i = 1; i < blockPositions.Count; i++)
            {
                var lastPosition = blockPositions[i - 1];
                var position = blockPositions[i];

                // A gap starts a new run; otherwise the current run grows by one block.
                if (position - lastPosition > 1)
                {
                    ranges[position] = 1;
                    currentStart = position;
                }
                else
                {
                    ranges[currentStart]++;
                }
            }

            return ranges.Select(kvp => new Range(kvp.Key, kvp.Value));
        }

        private static IEnumerable<Range> CalculateLockedWords(TagData tagData, IDictionary<object, WrittenObject> dataCache)
        {
            // The header, every record descriptor and the data of each non-rewritable record are
            // locked; rewritable records stay writable and only their descriptors are locked.
            var header = tagData.TableOfContents.Header;

            yield return new Range(0, header.HeaderSize);

            foreach (var record in tagData.Records)
            {
                yield return new Range(dataCache[record.Descriptor].Position, header.RecordDescriptorSize);

                if (!record.IsRewritable)
                {
                    // Byte length is halved to match the word-based range lengths.
                    var size = dataCache[record].Data.Length / 2;

                    yield return new Range(dataCache[record].Position, size);
                }
            }
        }
        
        /// <summary>
        /// Short format skips descriptors and, when no TOC CRC is written, the trailer.
        /// </summary>
        private void SerializeObjects(TagData tagData, IReadOnlyDictionary<object, WrittenObject> dataCache)
        {
            SerializeHeader(tagData, dataCache);
            SerializeTrailer(tagData.TableOfContents, dataCache);
            SerializeRecordDescriptors(tagData, dataCache);
            SerializeRecords(tagData, dataCache);
        }

        private void SerializeHeader(TagData tagData, IReadOnlyDictionary<object, WrittenObject> dataCache)
        {
            var header = tagData.TableOfContents.Header;

            dataCache[header].Data = TocHeaderSerializer.Serialize(header);
        }

        private void SerializeTrailer(TocData tocData, IReadOnlyDictionary<object, WrittenObject> dataCache)
        {
            // IsCrcWritten is set earlier by UpdateSingleRecordSize for the single-record formats.
            if (tocData.IsShortFormat && !tocData.IsCrcWritten)
            {
                return;
            }

            var trailer = tocData.Trailer;

            dataCache[trailer].Data = TocTrailerSerializer.Serialize(trailer, tocData.IsShortFormat);
        }

        private void SerializeRecordDescriptors(TagData tagData, IReadOnlyDictionary<object, WrittenObject> dataCache)
        {
            if (tagData.TableOfContents.IsShortFormat)
            {
                return;
            }

            foreach (var descriptor in tagData.RecordDescriptors)
            {
                dataCache[descriptor].Data = RecordDescriptorSerializer.Serialize(descriptor, tagData.TableOfContents);
            }
        }

        private void SerializeRecords(TagData tagData, IReadOnlyDictionary<object, WrittenObject> dataCache)
        {
            foreach (var record in tagData.Records)
            {
                // Short format writes only the payload; the long form comes from Serialize, whose
                // last two bytes CalculateCrcs overwrites with the record CRC.
                dataCache[record].Data = tagData.TableOfContents.IsShortFormat ? DataRecordSerializer.SerializePayloadOnly(record) : DataRecordSerializer.Serialize(record);
            }
        }

        private void CalculateCrcs(TagData tagData, int blockSize, Dictionary<object, WrittenObject> dataCache)
        {
            // The TOC CRC is computed from the serialized bytes before any record CRC is patched
            // in, then stored on the model.
            var tocData = TagMath.GetTocCrcData(tagData.TableOfContents, tagData.Records, blockSize, dataCache.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Data));
            var tocCrc = CrcCalculator.ComputeChecksum(tocData);
            tagData.TableOfContents.Crc = tocCrc;

            if (tagData.TableOfContents.IsShortFormat)
            {
                if (tagData.TableOfContents.IsCrcWritten)
                {
                    // Short format keeps the TOC CRC at the start of the trailer, long format at
                    // offset 2.
                    dataCache[tagData.TableOfContents.Trailer].Data.SetUInt16(tocCrc, 0);
                }

                return;
            }

            dataCache[tagData.TableOfContents.Trailer].Data.SetUInt16(tocCrc, 2);

            foreach (var record in tagData.Records)
            {
                var data = dataCache[record].Data;
                // Each record's CRC covers all but its final two bytes, which then receive the
                // CRC; a 20-byte record is checked over bytes 0 to 17 and the CRC goes to bytes 18
                // and 19.
                record.Crc = CrcCalculator.ComputeChecksum(data.Take(data.Length - 2).ToArray());

                data.SetUInt16(record.Crc, data.Length - 2);
            }
        }

        private void UpdateRecordSizes(TagData tagData, TagProfile tagProfile)
        {
            // Non-rewritable records are reset to their minimum size before format-specific
            // sizing, which may then enlarge some of them.
            foreach (var recordData in tagData.Records.Where(r => !r.IsRewritable))
            {
                recordData.Size = recordData.CalculateMinimumSize();
            }

            switch (tagData.TableOfContents.TagFormat)
            {
                case TagFormatType.DualRecord:
                    UpdateLifecycleRecordSize(tagData);
                    break;
                case TagFormatType.MultiRecord:
                    UpdateRewriteableRecordSizes(tagData, tagProfile);
                    break;
                case TagFormatType.SingleRecordBirth:
                case TagFormatType.SingleRecordUtility:
                    UpdateSingleRecordSize(tagData);
                    break;
                default:
                    // Any other format value is rejected here.
                    throw new ArgumentOutOfRangeException(nameof(tagData.TableOfContents.TagFormat));
            }
        }

        private static void UpdateRewriteableRecordSizes(TagData tagData, TagProfile tagProfile)
        {
            // Only the first CurrentData and the first UserScratchpad record get profile-fixed
            // sizes; missing ones are skipped and other rewritable records keep their size.
            var currentRecord = tagData.Records.FirstOrDefault(r => r.Type == RecordType.CurrentData);

            if (currentRecord != null)
            {
                currentRecord.Size = tagProfile.CurrentDataSize;
            }

            var scratchpadRecord = tagData.Records.FirstOrDefault(r => r.Type == RecordType.UserScratchpad);

            if (scratchpadRecord != null)
            {
                scratchpadRecord.Size = tagProfile.ScratchpadSize;
            }
        }

        private static void UpdateLifecycleRecordSize(TagData tagData)
        {
            // First throws if either the birth or the lifecycle record is missing.
            var birthRecord = tagData.Records.First(r => r.Type == RecordType.Birth);
            var lifecycleRecord = tagData.Records.First(r => r.Type == RecordType.Lifecycle);

            // The minimum is used only for the fit check below; the lifecycle record then takes
            // all remaining space.
            lifecycleRecord.Size = lifecycleRecord.CalculateMinimumSize();

            var tocSpace = tagData.TableOfContents.HeaderSize; 
            var descriptorSpace = tagData.RecordDescriptors.Count() * tagData.TableOfContents.RecordDescriptorSize;
            var birthSize = birthRecord.Size;
            var totalSize = tagData.TableOfContents.AtaMemorySize;

            var spaceTaken = tocSpace + descriptorSpace + 2 + birthSize; // Record size includes 2 byte size field

            // E.g. AtaMemorySize 256, header 10, two descriptors of 6, birth 50: taken is
            // 10+12+2+50 = 74, so lifecycle gets 182 unless its minimum exceeds that.
            var amountFree = totalSize - spaceTaken;
            if (amountFree < lifecycleRecord.Size)
            {
                throw new RfidException("Not enough space on the tag.");
            }

            lifecycleRecord.Size = (ushort)amountFree;
        }

        private static void UpdateSingleRecordSize(TagData tagData)
        {
            var birth = tagData.Records.First(r => r.Type == RecordType.Birth);
            var tocSpace = tagData.TableOfContents.HeaderSize;
            var totalSpace = tagData.TableOfContents.AtaMemorySize;
            var recordSize = birth.Size;

            // The birth record gets everything after the header.
            var availableSpace = totalSpace - tocSpace;

            var neededSpace = recordSize - 3; // 3 overlapping bytes between trailer and record

            if (neededSpace > availableSpace)
            {
                throw new RfidException("Not enough space on the tag.");
            }

            // Any slack reserves one unit for the TOC CRC; total 64, header 4, birth 50 gives
            // available 60, needed 47, so the CRC is written and birth becomes 59, while birth 63
            // gives needed 60, no CRC, birth 60.
            var includeTocCrc = availableSpace > neededSpace;
            if (includeTocCrc)
            {
                availableSpace -= 1; // make some space
            }

            // This flag is read later by UpdateRecordAddresses, SerializeTrailer and
            // CalculateCrcs, so it must be set here first.
            tagData.TableOfContents.IsCrcWritten = includeTocCrc;

            birth.Size = (ushort)availableSpace;
        }

        private static void UpdateRecordAddresses(TagData tagData, int blockSize)
        {
            // Long format reserves 2 units at the end and block-aligns records; short format packs
            // without alignment and reserves 1 only when the TOC CRC is written.
            var blockAlign = true;
            var addressSize = 2;
            if (tagData.TableOfContents.IsShortFormat)
            {
                blockAlign = false;
                addressSize = tagData.TableOfContents.IsCrcWritten ? 1 : 0;
            }

            // Records are placed from the top of ATA memory downward in list order, so the first
            // record gets the highest address.
            var currentOffset = (int)(tagData.TableOfContents.AtaMemorySize - addressSize);
            foreach (var recordData in tagData.Records)
            {
                currentOffset -= recordData.Size;
                if (blockAlign)
                {
                    // Each start is rounded down to a block boundary and the record grows to fill
                    // the gap; blockSize 8, offset 126, size 20 gives 106, rounded to 104, and
                    // size 22.
                    var extraSpace = currentOffset % blockSize;
                    currentOffset -= extraSpace;
                    recordData.Size += (ushort)extraSpace; // Bytes must be block aligned
                }
                
                recordData.Descriptor.RecordAddress = currentOffset;
            }
        }

        /// <summary>
        /// Pairs a position with serialized bytes; CalculateCrcs edits these arrays in place, so
        /// the bytes written include the CRCs.
        /// </summary>
        private class WrittenObject
        {
            public int Position { get; set; }
            public byte[] Data { get; set; }
        }
    }
}
