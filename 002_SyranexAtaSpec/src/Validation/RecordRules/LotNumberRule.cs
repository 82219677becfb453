/*
 * Requires that a record carries at most one of the LOT and LTN elements, and that a UCN element
 * accompanies whichever one is present. Presence is tested by exact element name, so several
 * entries with the same name count as one.
 */
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.RecordRules
{
    public class LotNumberRule : AbstractRecordValidationRule
    {
        public LotNumberRule(IEnumerable<RecordValidationScope> scopes = null) : base(scopes)
        {
        }

        protected override RecordValidation Validate(RecordData recordData, IEnumerable<RecordEntry> entries)
        {
            bool lotExists = entries.Any(x => x.Tei == "LOT");
            bool ltnExists = entries.Any(x => x.Tei == "LTN");
            bool ucnExists = entries.Any(x => x.Tei == "UCN");

            if (!lotExists && !ltnExists)
            {
                return RecordValidation.Success(recordData);
            }

            if (lotExists && ltnExists)
            {
                // The error lists placeholder entries that hold only the element names, not the
                // record's own entries.
                return new RecordValidation(recordData, new [] { new RecordEntry { Tei = "LOT" }, new RecordEntry { Tei = "LTN" } }, Resources.Validation_Record_LotNumberRule_LotLtnBothExistError);
            }

            // This point is reached only with exactly one of LOT or LTN. For example, LTN alone
            // fails here, while LOT with UCN passes below.
            if (!ucnExists)
            {
                return new RecordValidation(recordData, new[] { new RecordEntry { Tei = "UCN" }, new RecordEntry { Tei = "LOT" }, new RecordEntry { Tei = "LTN" } }, Resources.Validation_Record_LotNumberRule_UcnRequired);
            }

            return RecordValidation.Success(recordData);
        }

        public override IRecordValidationRule Clone()
        {
            return this;
        }
    }
}
