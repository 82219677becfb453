/*
 * Pairs an EPC string with a TID string, both freely settable.
 */
namespace Syranex.Ata.Spec.Data
{
    public class EpcTidData
    {
        public string Epc { get; set; }

        public string Tid { get; set; }
    }
}
