/*
 * Checks that the entries whose element names appear in a configured sequence occur in that same
 * relative order; all other entries are ignored. When the order is wrong, each position where the
 * expected entry differs from the actual one becomes its own per-entry error, naming the 1-based
 * position the entry should hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.RecordRules
{
    public class RequireOrderRule : AbstractRecordValidationRule
    {
        public IEnumerable<string> TeiOrder { get; }

        public RequireOrderRule(IEnumerable<string> order, IEnumerable<RecordValidationScope> scopes = null) : base(scopes)
        {
            TeiOrder = order;
        }


        protected override RecordValidation Validate(RecordData recordData, IEnumerable<RecordEntry> entries)
        {
            var errors = new List<RequireOrderRuleError>();
            // Keeps the record's own order. Entries whose names are not in TeiOrder take no part
            // and do not shift positions.
            var recordDataList = entries.Where(recordEntry => TeiOrder.Contains(recordEntry.Tei)).ToList();

            if (TestOrder(TeiOrder, recordDataList))
            {
                return RecordValidation.Success(recordData);
            }

            // Pairs the expected sequence, with each name resolved to the first entry of that
            // name, against the actual entries by position. For order A,B,C and entries B,A, both
            // pairs differ, giving "A should be at position #1" and "B should be at position #2".
            foreach (var i in TeiOrder.Where(i => recordDataList.Any(j => j.Tei == i)).Zip(recordDataList, (c, b) => (recordDataList.First(x => x.Tei == c), b)).Select((item, i) => (i, item.Item1, item.Item2)).Where(i => i.Item2 != i.Item3).Select((i, index) => i))
            {
                errors.Add(new RequireOrderRuleError{
                    RecordEntry = i.Item2,
                    ErrorString =
                        $"{i.Item2.Tei} should be at position #{i.Item1 + 1}"
                });
            }

            // This list can be empty even though TestOrder failed. With order A,B and entries
            // A,B,B, the sequences differ in length, yet every zipped pair matches, so the record
            // passes.
            if (!errors.Any())
            {
                return RecordValidation.Success(recordData);
            }

            var recordEntryErrors = errors
                .Select(error => new RecordEntryErrors
                {
                    RecordEntry = error.RecordEntry,
                    Errors = new List<string> {error.ErrorString}
                })
                .ToList();
            return new RecordValidation(recordData, recordEntryErrors);
        }

        private bool TestOrder(IEnumerable<string> rules, IEnumerable<RecordEntry> recordEntries)
        {
            // The expected side lists each present name only once, so a repeated name in the
            // entries makes the two lengths differ.
            return rules.Where(i => recordEntries.Any(j => j.Tei == i)).SequenceEqual(recordEntries.Select(r => r.Tei));
        }

        public override IRecordValidationRule Clone()
        {
            return this;
        }
    }

    public class RequireOrderRuleError
    {
        public RecordEntry RecordEntry;
        public string ErrorString;
    }

}
