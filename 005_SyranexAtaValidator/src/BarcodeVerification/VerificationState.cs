/*
 * Outcome of a barcode verification; None, value zero, is the default.
 */
namespace Syranex.Ata.Validator.BarcodeVerification
{
    public enum VerificationState
    {
        None = 0,
        Verified,
        Rejected
    }
}
