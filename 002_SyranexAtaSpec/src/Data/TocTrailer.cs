/*
 * Record count and CRC for the table of contents, copied shallowly by Clone.
 */
namespace Syranex.Ata.Spec.Data
{
    public class TocTrailer
    {
        public ushort RecordCount { get; set; }

        public ushort Crc { get; set; }

        public TocTrailer Clone()
        {
            return (TocTrailer) MemberwiseClone();
        }
    }
}
