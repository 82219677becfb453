namespace Syranex.Ata.Spec.Utilities
{
    /// <summary>
    /// Starting values for the CRC register; Zeros is the default member.
    /// </summary>
    public enum InitialCrcValue
    {
        Zeros = 0x0000,
        NonZero1 = 0xFFFF,
        // ReSharper disable once InconsistentNaming
        NonZero2 = 0x1D0F
    }
}
