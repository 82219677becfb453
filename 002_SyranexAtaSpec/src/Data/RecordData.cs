using System;

namespace Syranex.Ata.Spec.Data
{
    /// <summary>
    /// Container for data structures used in records sent or received to/from SmartTrac.
    /// </summary>
    public class RecordData
    {
        /// <summary>
        /// Creates a new instance with an empty descriptor.
        /// </summary>
        public RecordData()
            : this(new RecordDescriptor())
        {
        }

        /// <summary>
        /// Creates a new instance with the supplied descriptor.
        /// </summary>
        /// <param name="descriptor"></param>
        public RecordData(RecordDescriptor descriptor)
        {
            // Descriptor is never null after construction because it has a private setter and this
            // check.
            Descriptor = descriptor ?? throw new ArgumentNullException("descriptor");
            // Content starts as an empty list, so callers can add entries without a null check.
            Content = new RecordEntryList();
        }

        /// <summary>
        /// Describes the data structure for internal use.
        /// </summary>
        public RecordDescriptor Descriptor { get; private set; }

        /// <summary>
        /// The length of the record in bytes including <see cref="Crc" />.
        /// </summary>
        public ushort Size { get; set; }

        /// <summary>
        /// The record type.  Indicates how the record should be handled on the ADI tag.
        /// </summary>
        public RecordType Type { get; set; }

        /// <summary>
        /// The version of the data record, a value of 0x01.
        /// </summary>
        public byte DataRecordVersion { get; set; }

        /// <summary>
        /// The version of the aerospace data record, a value of 0x01.
        /// </summary>
        public byte BusinessDataVersion { get; set; }

        /// <summary>
        /// The creation date/time of the record.  This is only available on a read and will always be null when a record is merely
        /// passed to SmartTrac.
        /// </summary>
        public DateTime? Timestamp { get; set; }

        /// <summary>
        /// Contains the array of <see cref="RecordEntry" /> instances in this data record. 
        /// </summary>
        public RecordEntryList Content { get; internal set; }

        /// <summary>
        /// CRC to verify message integrity.
        /// </summary>
        public ushort Crc { get; set; }

        /// <summary>
        /// Indicates this record type is rewritable
        /// </summary>
        public bool IsRewritable
            => Type == RecordType.Lifecycle || Type == RecordType.CurrentData || Type == RecordType.UserScratchpad;

        /// <summary>
        /// Content and Descriptor are copied, so editing the clone's entries or descriptor does not
        /// alter this record. The other members are value types and are copied directly.
        /// </summary>
        public RecordData Clone()
        {
            var ret = (RecordData) MemberwiseClone();
            // A null Content still gives the clone an empty list.
            ret.Content = Content?.Clone() ?? new RecordEntryList();
            ret.Descriptor = Descriptor?.Clone();
            return ret;
        }
    }
}
