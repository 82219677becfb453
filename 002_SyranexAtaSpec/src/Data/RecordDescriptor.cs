/*
 * Holds a record's address, type, corrected-birth-record flag and text encoding. Clone returns a
 * shallow memberwise copy of these properties.
 */
namespace Syranex.Ata.Spec.Data
{
    public class RecordDescriptor
    {
        public int RecordAddress { get; set; }

        public RecordType RecordType { get; set; }

        public bool IsCorrectedBirthRecord { get; set; }

        public TextEncodingType TextEncoding { get; set; }

        public RecordDescriptor Clone()
        {
            return (RecordDescriptor) MemberwiseClone();
        }
    }
}
