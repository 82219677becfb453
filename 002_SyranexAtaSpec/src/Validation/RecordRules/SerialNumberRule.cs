/*
 * Allows a record at most one kind of serial identifier among SER, SEQ and UCN; any number of
 * entries of a single kind still passes.
 */
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.RecordRules
{
    public class SerialNumberRule : AbstractRecordValidationRule
    {
        public SerialNumberRule(IEnumerable<RecordValidationScope> scopes = null) : base(scopes)
        {
        }

        protected override RecordValidation Validate(RecordData recordData, IEnumerable<RecordEntry> entries)
        {
            var teis = new Dictionary<string, bool>{
                    {"SER", entries.Any(x => x.Tei == "SER")},
                    {"SEQ", entries.Any(x => x.Tei == "SEQ")},
                    {"UCN", entries.Any(x => x.Tei == "UCN")},
                };

            if (teis.Count(p => p.Value) <= 1)
            {
                return RecordValidation.Success(recordData);
            }

            // The reported entries come from recordData.Content rather than from the entries
            // argument, and include every SER, SEQ and UCN entry found there.
            return new RecordValidation(recordData, recordData.Content.Where(x => (x.Tei == "SER" || x.Tei == "SEQ" || x.Tei == "UCN")), Resources.Validation_Record_SerialNumberRule_MultipleSnError);
        }

        public override IRecordValidationRule Clone()
        {
            return this;
        }
    }
}
