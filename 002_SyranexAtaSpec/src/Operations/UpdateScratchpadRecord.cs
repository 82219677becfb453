/*
 * Updates a user scratchpad record, building on UpdateRecord's write path. BuildActions calls
 * VerifyInputs before PrepareRecord, so the type and minimum-size checks run before any content
 * changes. Preparation then drops the oldest content entries until the estimated content fits the
 * record. It also drops any entries ahead of the first "ACO" entry. Only after that does the base
 * class set the timestamp.
 */
using System;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Rfid;

namespace Syranex.Ata.Spec.Operations
{
    public class UpdateScratchpadRecord : UpdateRecord
    {
        public UpdateScratchpadRecord(IRfidClient client) : base(client)
        {
        }

        /// <inheritdoc />
        protected override void VerifyInputs(TagData tagData, RecordData record)
        {
            base.VerifyInputs(tagData, record);
            if(record.Type != RecordType.UserScratchpad)
                throw new ArgumentException("Record provided was the wrong type.", nameof(record));
            // Five words of the record are not counted as content space (see TrimEntries), so
            // smaller records would leave negative room.
            if(record.Size < 5)
                throw new ArgumentException("Record provided is too small. Must be atleast 5 words.", nameof(record));
        }

        protected override void PrepareRecord(TagData tagData, RecordData record)
        {
            TrimEntries(record);
            base.PrepareRecord(tagData, record);
        }

        private static void TrimEntries(RecordData record)
        {
            // Estimated size is the TEI string length times this ratio, rounded up. For example,
            // 15 characters at 0.75 gives ceil(11.25) = 12 bytes.
            var compressionRatio = record.Descriptor.TextEncoding == TextEncodingType.Ascii8Bit ? 1.0 : 0.75;
            // Size 10 gives (10 − 5) × 2 = 10 bytes of room, so the 12-byte example above would
            // lose its first entry.
            var bytesAvailable = (record.Size - 5) * 2;
            int CalculateContentSize () => (int) Math.Ceiling(record.Content.AsTeiString().Length * compressionRatio);
            var currentSize = CalculateContentSize();
            while (currentSize > bytesAvailable)
            {
                record.Content.RemoveAt(0);
                currentSize = CalculateContentSize();
            }

            // An index below 1 means "ACO" is absent or already first, so nothing is removed. An
            // index of 3 removes entries 0–2.
            var acoIndex = record.Content.FindIndex(r => r.Tei == "ACO");
            if (acoIndex < 1)
                return;
            record.Content.RemoveRange(0, acoIndex);
        }
    }
}
