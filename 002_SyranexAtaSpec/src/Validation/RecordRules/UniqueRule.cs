/*
 * Reports record entries whose TEI occurs more than once, leaving out TEIs that are listed as
 * exclusions.
 */
namespace Syranex.Ata.Spec.Validation.RecordRules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Syranex.Ata.Spec.Data;
    using Syranex.Ata.Spec.Properties;

    public class UniqueRule : AbstractRecordValidationRule
    {
        private readonly IList<string> _exclusions;

        public UniqueRule(IEnumerable<string> exclusions, IEnumerable<RecordValidationScope> scopes = null) : base(scopes)
        {
            // Exclusions are trimmed once here, but entry TEIs are compared with them as they
            // stand, exactly and case-sensitively.
            _exclusions = exclusions?.Select(e => e.Trim()).ToList() ?? throw new ArgumentNullException(nameof(exclusions));
        }

        public IEnumerable<string> Exclusions => _exclusions.AsEnumerable();
        
        protected override RecordValidation Validate(RecordData recordData, IEnumerable<RecordEntry> entries)
        {
            // Every entry of a duplicated TEI survives Distinct, which uses RecordEntry's own
            // equality, so the same TEI can be reported several times.
            var invalidEntries = entries.Select(entry => entry).Where(tei => !_exclusions.Contains(tei.Tei)).Distinct().Where(tei => entries.Count(x => x.Tei == tei.Tei) > 1).ToList();
            if (!invalidEntries.Any())
            {
                return RecordValidation.Success(recordData);
            }
            return new RecordValidation(recordData, invalidEntries, Resources.Validation_Record_UniqueRule_HighlanderError);
        }
        public override IRecordValidationRule Clone()
        {
            // The same instance is returned, so every clone shares one exclusions list.
            return this;
        }
    }
}
