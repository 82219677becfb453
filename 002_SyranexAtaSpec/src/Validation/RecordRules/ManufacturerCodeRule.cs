/*
 * Holds two record rules. One requires exactly one of the MFR and SPL elements, and the other caps
 * how many entries may share a configured element name. Both look only at the entries passed to
 * Validate and report a failure as a single validation carrying a resource message.
 */
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.RecordRules
{
    public class ManufacturerCodeRule : AbstractRecordValidationRule
    {
        public ManufacturerCodeRule(IEnumerable<RecordValidationScope> scopes = null) : base(scopes)
        {
        }

        protected override RecordValidation Validate(RecordData recordData, IEnumerable<RecordEntry> entries)
        {
            // Counts how many of the two names appear at all, giving 0, 1 or 2; several MFR
            // entries still count as one.
            var mfrSplCount = new Dictionary<string, bool>{
                    {"MFR", entries.Any(e => e.Tei == "MFR")},
                    {"SPL", entries.Any(e => e.Tei == "SPL")}
                }.Count(p => p.Value);

            if (mfrSplCount > 1)
            {
                return new RecordValidation(recordData, new[] { new RecordEntry { Tei = "MFR" }, new RecordEntry { Tei = "SPL" } }, Resources.Validation_Record_ManufacturerCodeRule_MfrSplBothExist);
            }

            if (mfrSplCount == 0)
            {
                return new RecordValidation(recordData, new[] { new RecordEntry { Tei = "MFR" }, new RecordEntry { Tei = "SPL" } }, Resources.Validation_Record_ManufacturerCodeRule_MfrOrSplMustExist);
            }

            return RecordValidation.Success(recordData);
        }

        public override IRecordValidationRule Clone()
        {
            return this;
        }
    }

    /// <summary>
    /// Rejects a record when more than MaxNumberOfEntries entries carry the element name Key.
    /// </summary>
    public class MultipleAllowedRule : AbstractRecordValidationRule
    {
        public string Key { get; }
        public int MaxNumberOfEntries { get; }

        public MultipleAllowedRule(string key, int maxNumberOfEntries, IEnumerable<RecordValidationScope> scopes = null) : base(scopes)
        {
            Key = key;
            MaxNumberOfEntries = maxNumberOfEntries;
        }

        protected override RecordValidation Validate(RecordData recordData, IEnumerable<RecordEntry> entries)
        {
            // Matching uses case-sensitive ordinal string equality against Key; the Select passes
            // each entry through unchanged.
            var matchingEntries = entries
                .Select(entry => entry)
                .Where(tei => string.Equals(Key, tei.Tei))
                .ToList();

            // With Key "SER" and a limit of 1, two SER entries fail here and both are attached to
            // the error. A limit of 0 rejects any occurrence.
            if (matchingEntries.Count > MaxNumberOfEntries)
            {
                // The format string receives the limit first and the key second.
                return new RecordValidation(recordData, matchingEntries,
                    string.Format(Resources.Validation_Tei_MultipleAllowedRule_ErrorFormat, MaxNumberOfEntries, Key));
            }

            return RecordValidation.Success(recordData);
        }

        public override IRecordValidationRule Clone()
        {
            return this;
        }
    }
}
