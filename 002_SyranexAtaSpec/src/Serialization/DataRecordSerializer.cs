/*
 * Converts records between a word-based binary layout and RecordData objects. A full record holds
 * a one-word size count, a type byte, a packed version byte, an optional four-byte timestamp, the
 * encoded text payload, and a final two-byte CRC. Serialize and Deserialize share the offset
 * constants below. A stored timestamp has to be signalled to Deserialize through
 * includesTimestamp. The byte-only overload and SerializePayloadOnly skip the header and CRC and
 * treat the buffer as payload alone.
 */
namespace Syranex.Ata.Spec.Serialization
{
    using System;
    using System.Linq;
    using System.Text;
    using Data;
    using Extensions;
    using Utilities;

    public class DataRecordSerializer
    {
        private const int SizeIndex = 0;
        private const int TypeIndex = 2;
        private const int VersionIndex = 3;
        private const int TimestampIndex = 4;
        /// <summary>
        /// This is the same offset as the timestamp: the payload starts here when no timestamp is
        /// stored, and four bytes later when one is.
        /// </summary>
        private const int PayloadIndex = 4;
        /// <summary>
        /// Timestamps are stored as signed whole seconds counted from this UTC instant.
        /// </summary>
        private static readonly DateTime OriginTimestamp = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public RecordData Deserialize(byte[] data, RecordDescriptor descriptor, bool includesTimestamp)
        {
            if (descriptor == null)
            {
                throw new ArgumentNullException(nameof(descriptor));
            }
            // Size counts 16-bit words, so a size of 10 needs at least 20 bytes. Longer input is
            // cut to exactly that length, so the CRC is read from the last declared word rather
            // than from trailing bytes.
            var size = DeserializeRecordSize(data);
            if (data.Length < size * 2)
            {
                throw new ArgumentException($"Data must be {size} words long", nameof(data));
            }
            data = data.Take(size * 2).ToArray();
            var versions = DeserializeVersions(data);
            var result = new RecordData(descriptor)
            {
                Size = size,
                Type = DeserializeRecordType(data),
                DataRecordVersion = versions.Item1,
                BusinessDataVersion = versions.Item2
            };
            // The data carries no flag for a timestamp, so only the caller's argument decides
            // whether bytes 4 to 7 are read as one.
            result.Timestamp = !includesTimestamp ? null : DeserializeTimestamp(data);
            result.Content = DeserializePayload(descriptor, data, includesTimestamp);
            result.Crc = DeserializeCrc(data);
            return result;
        }

        public RecordData Deserialize(byte[] data)
        {
            // No header is parsed here. Every byte is payload, and an odd trailing byte is left
            // out of the word count.
            var size = (ushort)(data.Length / 2);
            var descriptor = new RecordDescriptor
            {
                RecordType = RecordType.Birth,
                RecordAddress = 4,
                TextEncoding = TextEncodingType.Ascii6Bit
            };
            return new RecordData(descriptor)
            {
                Size = size,
                Type = RecordType.Birth,
                Timestamp = null,
                Content = ParsePayload(descriptor.TextEncoding, data),
                Crc = 0
            };
        }

        public byte[] Serialize(RecordData record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }
            if (record.Descriptor == null)
            {
                throw new ArgumentException("Descriptor property can't be null", nameof(record));
            }
            // Unused payload bytes stay zero, and the CRC is copied from the record rather than
            // computed.
            var result = new byte[2 * record.Size];
            result.SetUInt16(record.Size, SizeIndex);
            result[TypeIndex] = (byte)record.Type;
            result[VersionIndex] = SerializeVersion(record);
            SerializeTimestamp(result, record);
            SerializePayload(result, record);
            result.SetUInt16(record.Crc, result.Length - 2);
            return result;
        }

        public byte[] SerializePayloadOnly(RecordData record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }
            if (record.Descriptor == null)
            {
                throw new ArgumentException("Descriptor property can't be null", nameof(record));
            }
            // Unlike Serialize, the text starts at byte 0; CopyTo throws if the encoded text is
            // longer than 2 × Size bytes.
            var text = record.Content.AsTeiString();
            var result = new byte[2 * record.Size];
            var contentBytes = record.Descriptor.TextEncoding == TextEncodingType.Ascii8Bit
                                   ? Encoding.UTF8.GetBytes(text)
                                   : AsciiEncoder.Encode(text);
            contentBytes.CopyTo(result, 0);
            return result;
        }

        private void SerializePayload(byte[] result, RecordData record)
        {
            // Here the offset depends on whether Timestamp has a value, while Deserialize depends
            // on includesTimestamp, so the two must agree for a round trip.
            var payloadIndex = !record.Timestamp.HasValue ? PayloadIndex : PayloadIndex + 4;
            var text = record.Content.AsTeiString();
            var contentBytes = record.Descriptor.TextEncoding == TextEncodingType.Ascii8Bit
                                   ? Encoding.UTF8.GetBytes(text)
                                   : AsciiEncoder.Encode(text);
            contentBytes.CopyTo(result, payloadIndex);
        }

        private static void SerializeTimestamp(byte[] result, RecordData record)
        {
            if (!record.Timestamp.HasValue)
            {
                return;
            }
            // Convert.ToInt32 rounds to the nearest whole second and throws OverflowException
            // outside the Int32 range.
            var seconds = Convert.ToInt32((record.Timestamp.Value - OriginTimestamp).TotalSeconds);
            result.SetInt32(seconds, TimestampIndex);
        }

        private static byte SerializeVersion(RecordData record)
        {
            var versions = (byte)0;
            // The data record version fills the top three bits and the business data version the
            // low five. For example, versions 2 and 3 pack to 0x43, which DeserializeVersions
            // splits back into 2 and 3.
            versions |= (byte)(record.DataRecordVersion << 5);
            versions |= (byte)(record.BusinessDataVersion & 31);
            return versions;
        }

        private static ushort DeserializeRecordSize(byte[] data) => data.ParseUInt16(SizeIndex);

        private static RecordType DeserializeRecordType(byte[] data)
        {
            var result = data[TypeIndex];
            // Values 0 to 4 are cast directly; anything higher becomes Unknown.
            return result > 4 ? RecordType.Unknown : (RecordType) result;
        }

        private static Tuple<byte, byte> DeserializeVersions(byte[] data)
        {
            var versions = data[VersionIndex];
            return new Tuple<byte, byte>((byte)(versions >> 5), (byte)(versions & 31));
        }

        private static DateTime? DeserializeTimestamp(byte[] data)
        {
            var seconds = data.ParseInt32(TimestampIndex);
            return OriginTimestamp.AddSeconds(seconds);
        }

        private static RecordEntryList DeserializePayload(RecordDescriptor descriptor, byte[] data, bool includesTimestamp)
        {
            var timestampLength = includesTimestamp ? 4 : 0;
            var startIndex = PayloadIndex + timestampLength;
            // Skips the 4- or 8-byte header and leaves out the final two CRC bytes.
            var contentData = data.Skip(startIndex).Take(data.Length - startIndex - 2).ToArray();
            return ParsePayload(descriptor.TextEncoding, contentData);
        }

        private static RecordEntryList ParsePayload(TextEncodingType encodingType, byte[] data)
        {
            var result = encodingType == TextEncodingType.Ascii8Bit
                             ? Encoding.UTF8.GetString(data, 0, data.Length) : AsciiEncoder.Decode(data);
            result = result.Trim('\0');
            // Entries are separated by '*', and only pieces containing a space are kept. The TEI
            // is the text before the first space and the value is everything after it, so "MFR
            // ABC*PNR 1 2" yields MFR with "ABC" and PNR with "1 2".
            var entries = result.Split('*')
                .Where(s => !string.IsNullOrWhiteSpace(s) && s.Contains(" "))
                .Select(entry =>
                {
                    var spaceIndex = entry.IndexOf(' ');
                    return new RecordEntry { Tei = entry.Substring(0, spaceIndex), Value = entry.Substring(spaceIndex + 1) };
                });
            return new RecordEntryList(result, entries);
        }

        private static ushort DeserializeCrc(byte[] data) => data.ParseUInt16(data.Length - 2);
    }
}
