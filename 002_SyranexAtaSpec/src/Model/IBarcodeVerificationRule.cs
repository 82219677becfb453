/*
 * Rule comparing a barcode entry with a tag record; IsApplicableTo gates it and IsMatch decides
 * agreement.
 */
using Syranex.Ata.Spec.Data;

namespace Syranex.Ata.Spec.Model
{
    public interface IBarcodeVerificationRule
    {
        bool IsApplicableTo(RecordEntry barcodeEntry, RecordData tagRecord);
        bool IsMatch(RecordEntry barcodeEntry, RecordData tagRecord);
    }
}
