/*
 * Fails a record when any name in a configured list of required elements has no entry. All missing
 * names are reported in one message together with the record type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.RecordRules
{
    public class RequireRule : AbstractRecordValidationRule
    {
        public IEnumerable<string> Teis => _teis.AsEnumerable();
        public bool IgnoreWhenEmpty { get; }

        public RequireRule(IEnumerable<string> teis, bool ignoreWhenEmpty, IEnumerable<RecordValidationScope> scopes = null) : base(scopes)
        {
            IgnoreWhenEmpty = ignoreWhenEmpty;
            // Names are trimmed once here, so " MFR" is required as "MFR", while entry names are
            // compared as they stand. A null list throws at construction.
            _teis = (teis?.Select(t => t.Trim()).ToList()) ?? throw new ArgumentNullException(nameof(teis));
        }

        protected override RecordValidation Validate(RecordData recordData, IEnumerable<RecordEntry> entries)
        {
            // With IgnoreWhenEmpty set, a record with no entries passes without any further
            // checks.
            if (IgnoreWhenEmpty && !entries.Any())
            {
                return RecordValidation.Success(recordData);
            }

            var teisNotPresent = _teis
                .Where(tei => entries.All(x => x.Tei != tei))
                .ToList();

            // The missing names become placeholder entries that hold only the name, since there is
            // no real entry to point at.
            var errantRecordEntries = teisNotPresent
                .Select(teiEntry => new RecordEntry {Tei = teiEntry})
                .ToList();

            if (!teisNotPresent.Any())
            {
                return RecordValidation.Success(recordData);
            }

            // For required names PNR and MFR with only PNR present, the message receives "MFR" and
            // the record type.
            return new RecordValidation(recordData, errantRecordEntries, string.Format(Resources.Validation_Record_RequireRule_NotPresentError, string.Join(",", errantRecordEntries.Select(x => x.Tei)), recordData.Type));
        }

        public override IRecordValidationRule Clone()
        {
            return this;
        }

        private readonly IList<string> _teis;
    }
}
