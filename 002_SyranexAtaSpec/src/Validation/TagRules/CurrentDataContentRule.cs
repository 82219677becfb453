using System;
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.TagRules
{
    /// <summary>
    /// Compares the current-data record against the entries the tag spec expects, reporting
    /// missing, extra and mismatched entries by TEI.
    /// </summary>
    public class CurrentDataContentRule : ITagValidationRule
    {
        public class CdrContentValidation : TagValidation
        {
            /// <summary>
            /// The primary source is the CDR when one exists, otherwise the whole tag.
            /// </summary>
            internal CdrContentValidation(object primarySource)
                : base(primarySource)
            {
            }

            internal void AddMissingEntries(IEnumerable<RecordEntry> entries)
            {
                foreach (var entry in entries)
                    AddError(
                        new RecordEntry(entry.Tei, string.Empty),
                        string.Format(Resources.Validation_Tag_CurrentDataContentRule_TeiMissingErrorFormat, entry.Value));
            }

            internal void AddExtraEntries(IEnumerable<RecordEntry> entries)
            {
                foreach (var entry in entries)
                    AddError(entry, Resources.Validation_Tag_CurrentDataContentRule_ExtraEntryError);
            }

            internal void AddMismatchedEntries(IEnumerable<KeyValuePair<RecordEntry, RecordEntry>> entryPairs)
            {
                foreach (var entryPair in entryPairs)
                    AddError(entryPair.Value, string.Format(
                        Resources.Validation_Tag_CurrentDataContentRule_MismatchErrorFormat,
                        entryPair.Key.Value));
            }
        }

        private readonly Tag _tagSpec;

        public CurrentDataContentRule(Tag tagSpec)
        {
            _tagSpec = tagSpec ?? throw new System.ArgumentNullException(nameof(tagSpec));
            // Applies only to tags whose format is MultiRecord; any other format is rejected when the
            // rule is built.
            if (_tagSpec.Format != TagFormatType.MultiRecord)
                throw new System.ArgumentException(
                    $"Can't apply {nameof(CurrentDataContentRule)} " +
                    $"to a tag of type {tagSpec.Format}", nameof(tagSpec));
        }
        
        public ITagValidation Validate(TagData tagData)
        {
            // If there is no CDR, this rule just doesn't apply and no validation is possible.
            var cdrRecord = tagData.Records.FirstOrDefault(r => r.Type == RecordType.CurrentData);
            if (cdrRecord == null)
                return new CdrContentValidation(tagData);

            // Start the validation result
            var result = new CdrContentValidation(cdrRecord);

            // Determine which entries are expected and which entries were found in the tag.
            var expectedEntries = _tagSpec.DetermineCurrentData(tagData).ToList();
            var actualEntries = cdrRecord.Content;

            // Validate the normal entries
            ValidateNormalEntries(result, expectedEntries, actualEntries);

            // Validate the HAZ entries.  These are special because they could appear anywhere in the tag
            // due to (bad) data migration, and that's _NEW_... the haznum can be repeated.
            ValidateHazEntries(result, expectedEntries, actualEntries);

            // Return the result.  Consumer can check HasError to validate the tag.
            return result;
        }

        private static void ValidateNormalEntries(CdrContentValidation result, IEnumerable<RecordEntry> expectedEntries, IEnumerable<RecordEntry> actualEntries)
        {
            // HAZ entries are left out here because they may repeat and are matched separately by
            // value.
            var expectedNormalEntries = expectedEntries.Where(
                    e => e.Tei != "HAZ").ToList();
            var actualNormalEntries = actualEntries.Where(
                    e => e.Tei != "HAZ").ToList();

            // Determine missing and extra entries
            var missingEntries = GetMissingEntries(expectedNormalEntries, actualNormalEntries).ToList();
            var extraEntries = GetExtraEntries(expectedNormalEntries, actualNormalEntries).ToList();

            // Remove missing from the expected entries, the leftovers should be 
            // those that might be a mismatch.
            var expectedLeftovers = expectedNormalEntries.Except(missingEntries).ToList();

            // Since I'll need to be able to look up the "expected" actual entries by expected entry, 
            // store them in a dictionary.
            var actualLeftovers = actualNormalEntries.Except(extraEntries).ToList();
            // Keys compare by RecordEntry equality; two equal expected entries would make
            // ToDictionary throw.
            var expectedToActualDictionary = expectedLeftovers.ToDictionary(
                expected => expected,
                expected => actualLeftovers.FirstOrDefault(actual => actual.Tei == expected.Tei));

            // Add to the result
            result.AddMissingEntries(missingEntries);
            result.AddExtraEntries(extraEntries);
            // A pair is a mismatch when the expected and actual entries are not equal, e.g. same
            // TEI with a different value.
            result.AddMismatchedEntries(expectedToActualDictionary.Where(kvp => kvp.Key != kvp.Value));
        }

        private static void ValidateHazEntries(CdrContentValidation result, IEnumerable<RecordEntry> expectedEntries, IEnumerable<RecordEntry> actualEntries)
        {
            var expectedHazEntries = expectedEntries.Where(e => e.Tei == "HAZ").ToList();
            var actualHazEntries = actualEntries.Where(e => e.Tei == "HAZ").ToList();

            // Cull all the "valid" HAZ entries.
            var validEntries = actualHazEntries.Where(e => expectedHazEntries.Contains(e)).ToList();
            // RemoveAll drops every copy equal to a valid entry, so a repeated expected value is
            // satisfied by one actual copy.
            expectedHazEntries.RemoveAll(e => validEntries.Contains(e));
            actualHazEntries.RemoveAll(e => validEntries.Contains(e));

            // Grab the intersection of the two lists.  Ones that appear in both, should be comparable directly.
            // Those are "mismatched".
            var numMismatched = Math.Min(expectedHazEntries.Count, actualHazEntries.Count);
            var mismatchedEntries = Enumerable.Range(0, numMismatched).Select(
                idx => new KeyValuePair<RecordEntry, RecordEntry>(
                    expectedHazEntries[idx], 
                    actualHazEntries[idx]));
            result.AddMismatchedEntries(mismatchedEntries);

            // Any remaining leftovers are either extra or missing.
            result.AddExtraEntries(actualHazEntries.Skip(numMismatched));
            result.AddMissingEntries(expectedHazEntries.Skip(numMismatched));
        }

        private static IEnumerable<RecordEntry> GetExtraEntries(
            IEnumerable<RecordEntry> expectedEntries,
            IEnumerable<RecordEntry> actualEntries)
        {
            var expectedTeis = expectedEntries.Select(e => e.Tei).Distinct().ToList();
            // Extra means the TEI is not expected at all; an unexpected value under an expected
            // TEI is a mismatch instead.
            return actualEntries.Where(e => !expectedTeis.Contains(e.Tei));
        }

        private static IEnumerable<RecordEntry> GetMissingEntries(
            IEnumerable<RecordEntry> expectedEntries,
            ICollection<RecordEntry> actualEntries)
        {
            var expectedToActualDictionary = expectedEntries.ToDictionary(
                e => e,
                e => actualEntries.FirstOrDefault(a => a.Tei == e.Tei));
            return expectedToActualDictionary
                .Where(kvp => kvp.Value == null)
                .Select(kvp => kvp.Key);
        }
    }
}
