/*
 * Reports TEIs that occur more than once within a section of a record, apart from TEIs listed as
 * exclusions. Entries before the first ELP form one section and each ELP entry opens the next, and
 * the first failing section's result is returned. Exclusions are trimmed once in the constructor,
 * and a null sequence throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.RecordRules
{
    public class EmbeddedLifePartDataUniqueRule : IRecordValidationRule
    {
        private readonly IList<string> _exclusions;

        public EmbeddedLifePartDataUniqueRule(IEnumerable<string> exclusions)
        {
            _exclusions = exclusions?.Select(e => e.Trim()).ToList() ?? throw new ArgumentNullException(nameof(exclusions));
        }

        public IEnumerable<string> Exclusions => _exclusions.AsEnumerable();

        public RecordValidation Validate(RecordData recordData)
        {
            if (!recordData.Content.Any(x => x.Tei.Equals("ELP")))
            {
                // Without any ELP the whole record is a single section.
                return ValidateSection(recordData);
            }

            var recordValidations = new List<RecordValidation>();
            var currentSection = new RecordData();
            var nextSection = new RecordData();

            var hasFoundELP = false;

            foreach (var recordDataEntry in recordData.Content)
            {
                if (!hasFoundELP)
                {
                    if (!recordDataEntry.Tei.Equals("ELP"))
                    {
                        currentSection.Content.Add(recordDataEntry);
                    }
                    else
                    {
                        recordValidations.Add(ValidateSection(currentSection));

                        hasFoundELP = true;
                        nextSection.Content.Add(recordDataEntry);
                    }
                }
                else
                {
                    if (!recordDataEntry.Tei.Equals("ELP"))
                    {
                        nextSection.Content.Add(recordDataEntry);
                    }
                    else
                    {
                        recordValidations.Add(ValidateSection(nextSection));

                        nextSection = new RecordData();
                        nextSection.Content.Add(recordDataEntry);
                    }
                }
            }

            // The section opened by the last ELP has no closing ELP, so it is checked here.
            recordValidations.Add(ValidateSection(nextSection));

            if (recordValidations.Any(x => x.HasErrors))
            {
                return recordValidations.First(x => x.HasErrors);
            }

            return RecordValidation.Success(recordData);
        }

        private RecordValidation ValidateSection(RecordData recordData)
        {
            // Keeps every non-excluded entry whose TEI appears more than once in the section, so
            // each copy is listed, not just the later ones. Example: section ELP, ECG, X, Y, X
            // with no exclusions gives both X entries. Distinct relies on RecordEntry's own
            // equality.
            var duplicateEntries =
            recordData.Content
                .Select(entry => entry)
                .Where(tei => !_exclusions.Contains(tei.Tei))
                .Distinct()
                .Where(
                    tei =>
                        recordData.Content.Count(x => x.Tei == tei.Tei) > 1)
                .ToList();

            // One resource message covers the whole section, with all duplicate entries attached
            // to it.
            return duplicateEntries.Any() ? new RecordValidation(recordData, duplicateEntries,
                new[]
                {
                    Resources.Validation_Record_UniqueRule_HighlanderError
                })
            {
            } : RecordValidation.Success(recordData);
        }

        public IRecordValidationRule Clone()
        {
            return this;
        }
    }
}
