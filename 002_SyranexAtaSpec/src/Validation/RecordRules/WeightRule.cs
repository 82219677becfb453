/*
 * Requires WGT and UNT entries to appear together in a record; a record with neither or both of
 * them passes.
 */
namespace Syranex.Ata.Spec.Validation.RecordRules
{
    using System.Collections.Generic;
    using System.Linq;
    using Syranex.Ata.Spec.Data;
    using Properties;

    public class WeightRule : AbstractRecordValidationRule
    {
        public WeightRule(IEnumerable<RecordValidationScope> scopes = null) : base(scopes)
        {
        }

        protected override RecordValidation Validate(RecordData recordData, IEnumerable<RecordEntry> entries)
        {
            // TEI matches are exact and case-sensitive.
            var hasWgt = entries.Any(x => x.Tei == "WGT");
            var hasUnt = entries.Any(x => x.Tei == "UNT");
            if (!hasWgt && !hasUnt)
            {
                return RecordValidation.Success(recordData);
            }
            // Both TEIs are reported whichever one is missing, and the message states which case
            // applies.
            var errorList = new[] {new RecordEntry { Tei = "WGT"}, new RecordEntry { Tei = "UNT"}};
            if (!hasWgt & hasUnt)
            {
                return new RecordValidation(recordData, errorList, Resources.Validation_Record_WeightRule_UntWithoutWgtError );
            }
            if (hasWgt && !hasUnt)
            {
                return new RecordValidation(recordData, errorList, Resources.Validation_Record_WeightRule_UntNotExistError);
            }
            return RecordValidation.Success(recordData);
        }
        public override IRecordValidationRule Clone()
        {
            // Clone returns this instance, since the rule keeps no per-record state.
            return this;
        }
    }
}
