/*
 * Limits how many entries with a given TEI may appear in each section of a record. Sections are
 * cut at ELP entries: the entries before the first ELP form one section, and each ELP entry opens
 * a new section that holds it and the entries up to the next ELP. Each section is counted on its
 * own, and the first failing section's result is returned.
 */
using System.Linq;

namespace Syranex.Ata.Spec.Validation.RecordRules
{
    public class EmbeddedLifePartDataMultipleAllowedRule : IRecordValidationRule
    {
        public string Key { get; }
        public int MaxNumberOfEntries { get; }
        
        public EmbeddedLifePartDataMultipleAllowedRule(string key, int maxNumberOfEntries)
        {
            Key = key;
            MaxNumberOfEntries = maxNumberOfEntries;
        }

        public RecordValidation Validate(Data.RecordData recordData)
        {
            // With no ELP the whole record is one section, and its result, success or failure, is
            // returned directly.
            if (!recordData.Content.Any(x => x.Tei.Equals("ELP")))
            {
                return ValidateSection(recordData);
            }

            var recordValidations = new System.Collections.Generic.List<RecordValidation>();
            var currentSection = new Data.RecordData();
            var nextSection = new Data.RecordData();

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

                        nextSection = new Data.RecordData();
                        nextSection.Content.Add(recordDataEntry);
                    }
                }
            }

            // The last open section is not closed by a following ELP, so it is checked after the
            // loop. Example: entries A, K, ELP, K, K, ELP, K with Key K and a maximum of 1 give
            // sections [A,K], [ELP,K,K], [ELP,K]; the second one returns the error.
            recordValidations.Add(ValidateSection(nextSection));

            if (recordValidations.Any(x => x.HasErrors))
            {
                return recordValidations.First(x => x.HasErrors);
            }

            return RecordValidation.Success(recordData);
        }

        private RecordValidation ValidateSection(Data.RecordData recordData)
        {
            var matchingEntries =
                recordData.Content
                    .Select(entry => entry)
                    .Where(tei => string.Equals(Key, tei.Tei))
                    .ToList();

            // A count equal to the maximum passes; only more than MaxNumberOfEntries fails, and
            // every matching entry of the section is attached to the error.
            if (matchingEntries.Count > MaxNumberOfEntries)
            {
                return new RecordValidation(recordData, matchingEntries, new string[]
                {
                    string.Format(Properties.Resources.Validation_Tei_MultipleAllowedRule_ErrorFormat, MaxNumberOfEntries, Key)
                });
            }

            return RecordValidation.Success(recordData);
        }

        public IRecordValidationRule Clone()
        {
            return this;
        }
    }
}
