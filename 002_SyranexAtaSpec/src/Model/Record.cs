/*
 * Defines one record layout: its type, text encoding, two version bytes, the Teis it may hold and
 * record-level validation rules. CreateDataObject produces a RecordData stamped with these values
 * and, for current-data and scratchpad records, sized from a tag profile. Validate first finds the
 * SpecTeiConditions activated by values in the data. It then runs the base and conditional record
 * rules and checks each data entry against the matching base or conditional Tei.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Validation;

namespace Syranex.Ata.Spec.Model
{
    public class Record
    {
        private readonly IDictionary<string, Tei> _teis;
        private readonly List<IRecordValidationRule> _validationRules;

        public Record(RecordType type, TextEncodingType encoding, byte businessDataVersion, byte dataRecordVersion, IEnumerable<Tei> teis, IEnumerable<IRecordValidationRule> validationRules)
        {
            // Both versions must be at least 1, and since they are bytes, 0 is the only value
            // rejected. Both checks run before any property is set.
            if(businessDataVersion < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(businessDataVersion), "Business Data version must be greater than zero.");
            }

            if(dataRecordVersion < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(dataRecordVersion), "Data Record version must be greater than zero.");
            }

            Type = type;
            Encoding = encoding;
            BusinessDataVersion = businessDataVersion;
            DataRecordVersion = dataRecordVersion;

            // Teis are keyed by Key, and a duplicate key makes ToDictionary throw
            // ArgumentException.
            _teis = teis?.ToDictionary(tei => tei.Key) ?? throw new ArgumentNullException(nameof(teis));
            _validationRules = validationRules?.ToList() ?? throw new ArgumentNullException(nameof(validationRules));
        }

        public RecordType Type { get; }

        public TextEncodingType Encoding { get; }

        public byte BusinessDataVersion { get; }

        public byte DataRecordVersion { get; }

        public IEnumerable<Tei> Teis => _teis.Values.AsEnumerable();

        public IEnumerable<IRecordValidationRule> ValidationRules => _validationRules.AsEnumerable();

        /// <summary>
        /// Only the base Teis are searched, not those added by conditions. An unknown key gives
        /// null.
        /// </summary>
        public Tei GetTei(string key)
        {
            if(!_teis.TryGetValue(key, out var tei))
            {
                return null;
            }

            return tei;
        }

        public RecordData CreateDataObject(TagProfile profile = null)
        {
            // Descriptor uses a nested object initializer, so it assigns into the Descriptor
            // object that RecordData already holds instead of replacing it.
            var result = new RecordData()
            {
                Descriptor = { RecordType = Type, TextEncoding = Encoding },
                Type = Type,
                BusinessDataVersion = BusinessDataVersion,
                DataRecordVersion = DataRecordVersion,
            };

            // Without a profile, or for any other record type, Size keeps whatever value
            // RecordData gives it.
            if(profile != null)
            {
                switch(Type)
                {
                    case RecordType.CurrentData:
                        result.Size = profile.CurrentDataSize;
                        break;
                    case RecordType.UserScratchpad:
                        result.Size = profile.ScratchpadSize;
                        break;
                    default:
                        // do nothing
                        break;
                }
            }

            return result;
        }

        public RecordValidationResult Validate(RecordData record)
        {
            if(record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Determine what (if any) Tei Condition applies to this record
            var conditions = GetActiveConditions(record).ToList();

            // Select is deferred, so no rule runs here; the rules run only when this sequence is
            // enumerated.
            var recordChecks = ValidationRules.Concat(
                conditions.SelectMany(c => c.ValidationRules)).Select(
                rule => rule.Validate(record));

            var recordResult = new RecordValidationResult(record, recordChecks);

            // Conditional Teis are appended after the base ones. ToList fixes the combined set
            // once instead of rebuilding it for every data entry.
            var teisToCheck = Teis.Concat(
                conditions.SelectMany(c => c.Teis)).ToList();

            foreach(var teiToValidate in record.Content)
            {
                // The first Tei with a matching key wins, so a base Tei takes precedence over a
                // conditional Tei with the same key. Entries with no matching Tei add no result
                // and raise no error.
                var tei = teisToCheck.FirstOrDefault(x => x.Key == teiToValidate.Tei);

                if(tei != null)
                {
                    recordResult.AddTeiResult(tei.Validate(teiToValidate));
                }
            }

            return recordResult;
        }

        /// <summary>
        /// For each Tei that declares conditions, the first data entry with that key selects the
        /// first condition whose Value equals the entry's value. Example: Tei X has conditions A
        /// and B; data X=B yields B, while X=C or no X entry yields nothing.
        /// </summary>
        private IEnumerable<SpecTeiCondition> GetActiveConditions(RecordData record)
        {
            foreach(var parentTei in Teis.Where(t => t.Conditions.Any()))
            {
                var dataEntry = record.Content.FirstOrDefault(e => e.Tei == parentTei.Key);
                if(dataEntry != null)
                {
                    var condition = parentTei.Conditions.FirstOrDefault(c => c.Value == dataEntry.Value);
                    if(condition != null)
                    {
                        yield return condition;
                    }
                }
            }
        }
    }
}
