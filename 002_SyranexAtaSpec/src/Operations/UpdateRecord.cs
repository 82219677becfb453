using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Rfid;
using Syranex.Ata.Spec.Serialization;
using Syranex.Ata.Spec.Utilities;
using Syranex.Logging;

namespace Syranex.Ata.Spec.Operations
{
    /// <summary>
    /// Functionality related to updating an existing record. No extending of size,
    /// no adding of new records.
    /// </summary>
    public class UpdateRecord : OperationBase
    {
        /// <inheritdoc />
        public UpdateRecord(IRfidClient client) : base(client)
        {
            DataRecordSerializer = new DataRecordSerializer();
            CrcCalculator = new Crc16Ccitt(0xFFFF);
        }

        /// <summary>
        /// A serializer for data records.
        /// </summary>
        protected DataRecordSerializer DataRecordSerializer { get; }
        
        /// <summary>
        /// For checksum calculation.
        /// </summary>
        protected Crc16Ccitt CrcCalculator { get; }

        /// <inheritdoc />
        public async Task InvokeAsync(TagData tagData, RecordData record, Action<RfidActionInfo> callback, CancellationToken cancellationToken)
        {
            // The record is stamped and its CRC set in place before writing, so the caller's
            // object is changed.
            var actions = BuildActions(tagData, record);
            await RunActionsAsync(actions, callback, cancellationToken);
        }

        /// <summary>
        /// Builds the collection of actions needed to write a record.
        /// </summary>
        /// <param name="tagData">The data of the tag.</param>
        /// <param name="record">The record being modified.</param>
        /// <returns>A collection of actions to write the record.</returns>
        public IEnumerable<IRfidAction> BuildActions(TagData tagData, RecordData record)
        {
            VerifyInputs(tagData, record);

            PrepareRecord(tagData, record);

            // Serialize also updates record.Crc, so afterwards the object matches what is written.
            var written = Serialize(record);

            var epcTidData = new EpcTidData
            {
                Epc = tagData.Epc.AsHexString(),
                Tid = tagData.Tid.RawTid.AsHexString()
            };
            // The write starts at the record address taken from the descriptor, in words within
            // the user bank.
            return ActionHelper.CreateWriteActions(Client, epcTidData, Bank.User, written.Position, written.Data);
        }

        /// <summary>
        /// Verifies the options needed to write a record.
        /// </summary>
        /// <param name="tagData"></param>
        /// <param name="record"></param>
        /// <exception cref="ArgumentNullException"><paramref name="record"/> or <paramref name="tagData"/> is null.</exception>
        protected virtual void VerifyInputs(TagData tagData, RecordData record)
        {
            if(record == null)
                throw new ArgumentNullException(nameof(record));
            if (tagData == null)
                throw new ArgumentNullException(nameof(tagData));
        }

        /// <summary>
        /// Prepares the record for serialization
        /// </summary>
        protected virtual void PrepareRecord(TagData tagData, RecordData record)
        {
            SetTimestamp(tagData.TableOfContents.IsTimestampIncluded, record);
        }

        private void SetTimestamp(bool isTimestampIncluded, RecordData record)
        {
            // An existing timestamp is kept; a missing one becomes the current UTC time, and it is
            // cleared when the TOC has no timestamps.
            record.Timestamp = isTimestampIncluded ? record.Timestamp ?? DateTime.UtcNow : (DateTime?)null;
        }

        private WrittenObject Serialize(RecordData record)
        {
            var rawRecord = DataRecordSerializer.Serialize(record);
            // The CRC covers every byte except its own trailing two-byte slot.
            var crcData = rawRecord.Take(rawRecord.Length - 2).ToArray();
            record.Crc = CrcCalculator.ComputeChecksum(crcData);
            rawRecord.SetUInt16(record.Crc, rawRecord.Length - 2);
            return new WrittenObject
            {
                Position = record.Descriptor.RecordAddress,
                Data = rawRecord
            };
        }

        /// <summary>
        /// Represents the data that is encoded for writing.
        /// </summary>
        protected class WrittenObject
        {
            public int Position { get; set; }
            public byte[] Data { get; set; }
        }
    }
}
