/*
 * Decoded TID fields stored as strings next to the raw TID bytes.
 */
namespace Syranex.Ata.Spec.Data
{
    public class TidData
    {
        public string TagType { get; set; }
        public string ClassId { get; set; }
        public string MaskDesignerId { get; set; }
        public string ModelNumber { get; set; }

        public string TidHeader { get; set; }
        public string TagManufacturer { get; set; }

        public byte[] RawTid { get; set; }

        /// <summary>
        /// Shallow copy, so the clone shares the same RawTid array and changing its bytes affects
        /// both objects.
        /// </summary>
        public TidData Clone()
        {
            return (TidData)MemberwiseClone();
        }
    }
}
