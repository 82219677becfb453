/*
 * Numeric record kinds run consecutively from 0x00 to 0x04, with Unknown set apart at 0xFF.
 */
namespace Syranex.Ata.Spec.Data
{
    public enum RecordType
    {
        Birth = 0x00,
        CurrentData = 0x01,
        UserScratchpad = 0x02,
        PartHistory = 0x03,
        Lifecycle = 0x04,

        Unknown = 0xFF
    }
}
