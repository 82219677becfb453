/*
 * Tag layout codes run from 0x00 to 0x02, and SingleRecordUtility jumps to 0x0A.
 */
namespace Syranex.Ata.Spec.Data
{
    public enum TagFormatType
    {
        MultiRecord = 0x00,
        DualRecord = 0x01,

        SingleRecordBirth = 0x02,
        SingleRecordUtility = 0x0A
    }
}
