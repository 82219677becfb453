/*
 * Checks the embedded life-part data in a record: a run of ELP entries, each followed by an ECG
 * entry giving a category whose rule lists the TEIs allowed in that section. A structural pass
 * first checks ELP numbering and ELP-ECG pairing across the whole record, and any structural error
 * is returned before sections are examined. Only when the structure holds are the ELP sections cut
 * out and each checked against its category rule, collecting every error rather than stopping at
 * the first. Records without any ELP entry pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Xml;

namespace Syranex.Ata.Spec.Validation.RecordRules
{
    public class EmbeddedLifePartDataRule : IRecordValidationRule
    {
        public EmbeddedCategoryGroupRules Rules { get; }

        public EmbeddedLifePartDataRule(EmbeddedCategoryGroupRules rules)
        {
            Rules = rules ?? throw new ArgumentNullException(nameof(rules));
        }

        public RecordValidation Validate(RecordData recordData)
        {
            var errors = new List<EmbeddedLifePartDataRuleError>();
            // The structure pass runs before the ELP check, but its errors are reported only when
            // an ELP exists; a record with a stray ECG and no ELP passes.
            ValidateStructure(recordData, errors);

            if (!recordData.Content.Any(x => x.Tei.Equals("ELP")))
            {
                return RecordValidation.Success(recordData);
            }

            //Short circuit if the overall structure is not correct
            if (errors.Any())
            {
                var content = errors.Select(x => x.RecordEntry);
                var messages = errors.Select(x => x.ErrorString);
                return new RecordValidation(recordData, content, messages);
            }

            // Section checks lean on the structure pass: each section starts with an ELP followed
            // by an ECG whose value parses and matches a rule, so the First calls and int.Parse in
            // ValidateSection find what they need.
            foreach (var elpSection in SplitBy("ELP", recordData.Content, item => item.Tei).ToList())
            {
                ValidateSection(elpSection, errors);
            }

            if (errors.Any())
            {
                var errorList = errors.Select(error => new RecordEntryErrors
                    {
                        RecordEntry = error.RecordEntry, Errors = new List<string> { error.ErrorString }
                    })
                    .ToList();

                return new RecordValidation(recordData, errorList);
            }

            return RecordValidation.Success(recordData);
        }

        /// <summary>
        /// Drops entries before the first ELP, then yields groups that each begin at a target
        /// entry. Example: A, ELP 1, ECG 2, X, ELP 2, ECG 3 yields [ELP 1, ECG 2, X] and [ELP 2,
        /// ECG 3].
        /// </summary>
        static IEnumerable<RecordData> SplitBy(string target, List<RecordEntry> data,
            Func<RecordEntry, string> targetSelector)
        {
            var innerList = new RecordData();
            var withinEmbeddedLifePartsData = false;

            foreach (var recordEntry in data)
            {
                if (!withinEmbeddedLifePartsData)
                {
                    if (recordEntry.Tei.Equals("ELP"))
                    {
                        withinEmbeddedLifePartsData = true;
                    }
                    else
                    {
                        continue;
                    }
                }

                // The count check stops an empty group from being yielded when the first ELP opens
                // the first group.
                if ((targetSelector(recordEntry) == target) && (innerList.Content.Count > 0))
                {
                    yield return innerList;
                    innerList = new RecordData();
                }

                innerList.Content.Add(recordEntry);
            }
            if (innerList.Content.Count > 0)
            {
                yield return innerList;
            }
        }

        private void ValidateSection(RecordData elpSection, List<EmbeddedLifePartDataRuleError> errors)
        {
            var elpEntry = elpSection.Content.First(x => x.Tei.Equals("ELP"));
            var ecgEntry = elpSection.Content.First(x => x.Tei.Equals("ECG"));
            var category = int.Parse(ecgEntry.Value);
            var rule = Rules.First(x => x.Category == category);

            // Each missing mandatory TEI adds its own error, attached to the section's ECG entry.
            foreach (var mandatory in rule.Mandatory)
            {
                if (!elpSection.Content.Any(x => x.Tei.Equals(mandatory)))
                {
                    errors.Add(new EmbeddedLifePartDataRuleError
                    {
                        RecordEntry = ecgEntry,
                        ErrorString =
                            "Mandatory TEI: " + mandatory + " is not present in " + elpEntry.Tei + " = " + elpEntry.Value
                    });
                }
            }

            //At least one
            var containsAtleastOne = false;
            foreach (var atLeast in rule.AtLeastOne)
            {
                if (elpSection.Content.Any(x => x.Tei.Equals(atLeast)))
                {
                    containsAtleastOne = true;
                }
            }

            // An empty AtLeastOne list imposes no requirement.
            if (!containsAtleastOne && rule.AtLeastOne.Any())
            {
                errors.Add(new EmbeddedLifePartDataRuleError { RecordEntry = ecgEntry, ErrorString = "At least one of the at least one teis was not found" });
            }

            var allSpecifiedItems = rule.Mandatory.Union(rule.Optional).Union(rule.AtLeastOne).ToList();
            // Starts at 2 to skip the ELP and ECG entries, which the structure pass puts at
            // positions 0 and 1; any later TEI not named in one of the three lists is reported on
            // its own entry.
            for (var i = 2; i < elpSection.Content.Count; i++)
            {
                var entry = elpSection.Content[i];
                if (!allSpecifiedItems.Contains(entry.Tei))
                {
                    errors.Add(new EmbeddedLifePartDataRuleError { RecordEntry = entry, ErrorString = $"TEI: {entry.Tei} is not defined in the rule for category: {rule.Category}" });
                }
            }
        }

        private void ValidateStructure(RecordData recordData, List<EmbeddedLifePartDataRuleError> errors)
        {
            // ELP values must count up from 1 in record order, compared as strings; currentIndex
            // advances even past a wrong value, so ELP values 1, 2, 4 flag the third with expected
            // 3.
            var currentIndex = 1;
            // Tracks whether the previous entry was an ELP, which is the only place an ECG may
            // appear and the only thing that may follow an ELP.
            var wasLastTeiElp = false;

            foreach (var data in recordData.Content)
            {
                if (data.Tei.Equals("ELP"))
                {
                    if (wasLastTeiElp)
                    {
                        errors.Add(new EmbeddedLifePartDataRuleError { RecordEntry = data, ErrorString = $"Expected: ECG Tei, Found: {data.Tei}" });
                    }

                    wasLastTeiElp = true;

                    if (!data.Value.Equals(currentIndex.ToString()))
                    {
                        errors.Add(new EmbeddedLifePartDataRuleError { RecordEntry = data, ErrorString = $"Incorrect ELP index.  Expected: {currentIndex}, Found: {data.Value}" });
                    }

                    currentIndex++;
                }
                else if (data.Tei.Equals("ECG"))
                {
                    if (!wasLastTeiElp)
                    {
                        errors.Add(new EmbeddedLifePartDataRuleError { RecordEntry = data, ErrorString = "ECG Tei found not following an ELP Tei" });
                    }

                    wasLastTeiElp = false;

                    int category;
                    if (int.TryParse(data.Value, out category))
                    {
                        if (Rules.FirstOrDefault(x => x.Category == category) == null)
                        {
                            errors.Add(new EmbeddedLifePartDataRuleError { RecordEntry = data, ErrorString = $"No rule found for ECG Category: {data.Value}" });
                        }
                    }
                    else
                    {
                        errors.Add(new EmbeddedLifePartDataRuleError { RecordEntry = data, ErrorString = $"ECG Category: {data.Value} is not an integer" });
                    }
                }
                else
                {
                    if (wasLastTeiElp)
                    {
                        errors.Add(new EmbeddedLifePartDataRuleError { RecordEntry = data, ErrorString = $"Expected: ECG Tei, Found: {data.Tei}" });
                    }
                }
            }

            // An ELP as the last entry has no ECG after it; this error has no entry to attach to,
            // so RecordEntry is null.
            if (wasLastTeiElp)
            {
                errors.Add(new EmbeddedLifePartDataRuleError { RecordEntry = null, ErrorString = $"Expected: ECG Tei, but no others found" });
            }
        }

        public IRecordValidationRule Clone()
        {
            return this;
        }
    }

    /// <summary>
    /// Pairs a message with the entry it concerns; RecordEntry is null for the trailing-ELP error.
    /// </summary>
    public class EmbeddedLifePartDataRuleError
    {
        public RecordEntry RecordEntry;
        public string ErrorString;
    }
}
