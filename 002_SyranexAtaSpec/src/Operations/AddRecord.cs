/*
 * Writes one record that is already in a TagData model onto the tag's user bank. It first changes
 * the model: it updates the record count, timestamp and size, then places the record at a
 * block-aligned address just below the previous record. It then serializes the table-of-contents
 * parts, the descriptors and the new record, and stamps CRCs into the serialized bytes. Finally it
 * turns the descriptor, record and trailer bytes into write actions, followed by optional block
 * locks. The object-to-bytes cache built in PrepareModel is shared by every later step.
 */
namespace Syranex.Ata.Spec.Operations
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;

	using Syranex.Ata.Spec.Data;
	using Syranex.Ata.Spec.Extensions;
	using Syranex.Ata.Spec.Model;
	using Syranex.Ata.Spec.Rfid;
	using Syranex.Ata.Spec.Serialization;
	using Syranex.Ata.Spec.Utilities;

	public class AddRecord : OperationBase
	{
		/// <summary>
		/// When true, lock actions are added after the writes, unless the tag profile reports
		/// AutoLocks.
		/// </summary>
		private readonly bool _applyLocks;

		public AddRecord(IRfidClient client, bool applyLocks) : base(client)
		{
			this._applyLocks = applyLocks;
			this.TocHeaderSerializer = new TocHeaderSerializer();
			this.TocTrailerSerializer = new TocTrailerSerializer();
			this.DataRecordSerializer = new DataRecordSerializer();
			this.RecordDescriptorSerializer = new RecordDescriptorSerializer();
			this.CrcCalculator = new Crc16Ccitt(0xFFFF);
		}

		private TocHeaderSerializer TocHeaderSerializer { get; }

		private DataRecordSerializer DataRecordSerializer { get; }

		private TocTrailerSerializer TocTrailerSerializer { get; }

		private RecordDescriptorSerializer RecordDescriptorSerializer { get; }

		private Crc16Ccitt CrcCalculator { get; }

		public async Task InvokeAsync(TagData tagData, TagProfile tagProfile, int recordIndex, Action<RfidActionInfo> callback,
			CancellationToken cancellationToken)
		{
			var actions = this.BuildActions(tagData, tagProfile, recordIndex);
			await this.RunActionsAsync(actions, callback, cancellationToken);
		}

		public IEnumerable<IRfidAction> BuildActions(TagData tagData, TagProfile tagProfile, int recordIndex)
		{
			// PrepareModel runs now, not lazily, so tagData is changed as soon as BuildActions is
			// called, even if the returned actions are never run.
			var cache = this.PrepareModel(tagData, tagProfile.BlockSize, recordIndex);

			return this.GenerateActions(tagData, tagProfile, recordIndex, cache);
		}

		private IDictionary<object, WrittenObject> PrepareModel(TagData tagData, int blockSize, int recordIndex)
		{
			tagData.TableOfContents.RecordCount = (ushort)tagData.Records.Count;

			var recordToWrite = tagData.Records[recordIndex];
			// When the table of contents includes timestamps, an existing timestamp is kept and a
			// missing one becomes the current UTC time; otherwise the timestamp is cleared.
			recordToWrite.Timestamp = tagData.TableOfContents.IsTimestampIncluded ? recordToWrite.Timestamp ?? DateTime.UtcNow : (DateTime?)null;
			recordToWrite.Size = recordToWrite.CalculateMinimumSize();

			// This runs before positions are taken, so GetObjectPositions receives the record's
			// new address and padded size.
			this.UpdateRecordAddress(tagData, blockSize, recordIndex);

			// Maps each tag object (header, trailer, descriptors, records) to its byte position;
			// Data stays null until SerializeObjects fills it.
			var cache = TagMath.GetObjectPositions(tagData, blockSize).ToDictionary(x => x.Key, x => new WrittenObject
														{
															Position = x.Value,
														});

			this.SerializeObjects(tagData, recordIndex, cache);

			this.CalculateCrcs(tagData, blockSize, recordIndex, cache);

			return cache;
		}

		private void CalculateCrcs(TagData tagData, int blockSize, int recordIndex, IDictionary<object, WrittenObject> cache)
		{
			// The TOC CRC is computed from the serialized bytes in the cache, so SerializeObjects
			// must already have run; the CRC is then written into the trailer bytes at offset 2.
			var tocCrcData = TagMath.GetTocCrcData(tagData.TableOfContents, tagData.Records, blockSize, cache.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Data));
			var tocCrc = this.CrcCalculator.ComputeChecksum(tocCrcData);
			tagData.TableOfContents.Crc = tocCrc;
			cache[tagData.TableOfContents.Trailer].Data.SetUInt16(tocCrc, 2);

			var updatedRecord = tagData.Records[recordIndex];
			var updatedRecordData = cache[updatedRecord].Data;
			// The record's last two bytes hold its CRC, so the checksum covers everything before
			// them and is then written into those two bytes.
			var bytesNeeded = updatedRecordData.Take(updatedRecordData.Length - 2) // Don't include the last two pad bytes.
												.ToArray();
			updatedRecord.Crc = this.CrcCalculator.ComputeChecksum(bytesNeeded);
			updatedRecordData.SetUInt16(updatedRecord.Crc, updatedRecordData.Length - 2);
		}

		private void SerializeObjects(TagData tagData, int recordIndex, IDictionary<object, WrittenObject> cache)
		{
			var tocHeader = tagData.TableOfContents.Header;
			cache[tocHeader].Data = this.TocHeaderSerializer.Serialize(tocHeader);

			var tocTrailer = tagData.TableOfContents.Trailer;
			// Only the header, trailer, every descriptor and the record being written are
			// serialized; the cache entries of other records keep null Data.
			cache[tocTrailer].Data = this.TocTrailerSerializer.Serialize(tocTrailer, false);

			foreach (var descriptor in tagData.RecordDescriptors)
			{
				cache[descriptor].Data = this.RecordDescriptorSerializer.Serialize(descriptor, tagData.TableOfContents);
			}

			var updatedRecord = tagData.Records[recordIndex];
			cache[updatedRecord].Data = this.DataRecordSerializer.Serialize(updatedRecord);
		}

		private void UpdateRecordAddress(TagData tagData, int blockSize, int recordIndex)
		{
			// The previous record must exist, so recordIndex must be at least 1.
			var previousRecord = tagData.Records[recordIndex - 1];
			var updatedRecord = tagData.Records[recordIndex];

			// Records are placed downward from the previous record's address, then rounded down to
			// a block boundary, and the rounding gap is added to the size. Example: previous
			// address 200, size 30, block size 16 gives 170, remainder 10, address 160, size 40.
			var updatedAddress = previousRecord.Descriptor.RecordAddress - updatedRecord.Size;
			var offset = updatedAddress % blockSize;
			updatedAddress -= offset;
			updatedRecord.Descriptor.RecordAddress = updatedAddress;

			updatedRecord.Size += (ushort)offset;
		}

		private IEnumerable<IRfidAction> GenerateActions(TagData tagData, TagProfile tagProfile, int recordIndex, IDictionary<object, WrittenObject> cache)
		{
			var epcTidData = new EpcTidData
							{
								Epc = tagData.Epc.AsHexString(),
								Tid = tagData.Tid.RawTid.AsHexString(),
							};

			var newRecord = tagData.Records[recordIndex];
			var descriptorCache = cache[newRecord.Descriptor];
			var recordCache = cache[newRecord];
			var tocTrailerCache = cache[tagData.TableOfContents.Trailer];
			var descriptorActions = ActionHelper.CreateWriteActions(this.Client, epcTidData, Bank.User,
					descriptorCache.Position, descriptorCache.Data);
			var recordActions = ActionHelper.CreateWriteActions(this.Client, epcTidData, Bank.User,
					recordCache.Position, recordCache.Data);
			var tocTrailerActions = ActionHelper.CreateWriteActions(this.Client, epcTidData, Bank.User,
					tocTrailerCache.Position, tocTrailerCache.Data);

			// Only the descriptor, the record and the trailer are written; the header is
			// serialized only so its bytes are available to the CRC step.
			var lockActions = this._applyLocks && !tagProfile.AutoLocks
					? this.GenerateLockActions(tagData, tagProfile.BlockSize, recordIndex, cache)
					: Enumerable.Empty<IRfidAction>();

			// The trailer, which carries the new TOC CRC, is written after the descriptor and
			// record, and locks come last.
			return descriptorActions
					.Concat(recordActions)
					.Concat(tocTrailerActions)
					.Concat(lockActions);
		}

		private IEnumerable<IRfidAction> GenerateLockActions(TagData tagData, int blockSize, int recordIndex, IDictionary<object, WrittenObject> cache)
		{
			var updatedRecord = tagData.Records[recordIndex];

			var epcTidData = new EpcTidData
							{
								Epc = tagData.Epc.AsHexString(),
								Tid = tagData.Tid.RawTid.AsHexString()
							};

			var updatedRecordCache = cache[updatedRecord];
			var updatedRecordDescriptorCache = cache[updatedRecord.Descriptor];

			// The descriptor's bytes are always locked; the record's bytes are locked only when it
			// isn't rewritable.
			var ranges = new List<Range>
						{
							new Range(updatedRecordDescriptorCache.Position, tagData.TableOfContents.RecordDescriptorSize)
						};

			if (!updatedRecord.IsRewritable)
				ranges.Add(new Range(updatedRecordCache.Position, updatedRecord.Size));

			// Byte indices are converted to block numbers, made distinct and sorted, so the loop
			// below can group runs of adjacent blocks.
			var blockIndices = ranges.SelectMany(r => r.Indices)
										.Select(i => i / blockSize)
										.Distinct()
										.OrderBy(r => r)
										.ToList();


			// Maps the first block of each run of consecutive blocks to the run's length. Example:
			// blocks 3, 4, 5, 9 give {3: 3, 9: 1}.
			var blockRanges = new Dictionary<int, int>();

			var currentIndex = blockIndices[0];
			blockRanges.Add(currentIndex, 1);

			for (var i = 1; i < blockIndices.Count; i++)
			{
				var last = blockIndices[i - 1];
				var current = blockIndices[i];

				if (current - last > 1)
				{
					// This block is past the current range.
					blockRanges[current] = 1;
					currentIndex = current;
				}
				else
				{
					// Current block address is the last block in the range.
					blockRanges[currentIndex] = blockRanges[currentIndex] + 1;
				}
			}

			return blockRanges
										.Select(kvp => new Range(kvp.Key, kvp.Value))
										.SelectMany(range => range.Split(this.Client.MaxBlocksPerLock, true))
										.Select(range => new LockBlockAction(this.Client, epcTidData, range.Start, range.Length));
		}

		private class WrittenObject
		{
			/// <summary>
			/// Byte position of the object within the user bank.
			/// </summary>
			public int Position { get; set; }

			public byte[] Data { get; set; }
		}
	}
}
