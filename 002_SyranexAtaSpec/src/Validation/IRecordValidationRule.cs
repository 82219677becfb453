/*
 * Validates one record into a RecordValidation and can produce a copy of itself.
 */
using Syranex.Ata.Spec.Data;

namespace Syranex.Ata.Spec.Validation
{
    public interface IRecordValidationRule
    {
        RecordValidation Validate(RecordData recordData);
        IRecordValidationRule Clone();
    }
}
