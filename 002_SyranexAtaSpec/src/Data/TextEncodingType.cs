/*
 * Two text encodings, six-bit or eight-bit ASCII, coded as 0x00 and 0x01.
 */
namespace Syranex.Ata.Spec.Data
{
    public enum TextEncodingType
    {
        Ascii6Bit = 0x00,
        Ascii8Bit = 0x01
    }
}
