/*
 * Checks the values of a record's entries for characters that the record's text encoding cannot
 * carry, and returns at most one validation error per call. Validate runs the asterisk check on
 * every record first. Only if no value contains an asterisk does it run the 6-bit character check,
 * which applies only when the record's descriptor declares 6-bit ASCII encoding. Each check
 * gathers all of its offending entries under a single resource message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.RecordRules
{
    public class EncodingRule : AbstractRecordValidationRule
    {
        /// <summary>
        /// Matches the whole value against upper-case letters, digits, space and the listed
        /// punctuation. The asterisk is not in the set, and an empty value matches because of the
        /// closing star.
        /// </summary>
        private static readonly Regex Ascii6Test = new Regex(@"^[A-Z0-9 !#$%&'()*+,\-.\/:;<>=?\[\]\\^_""]*$");
        /// <summary>
        /// Matches only when no character of the value is an asterisk, because the lookahead is
        /// tried before each character is consumed.
        /// </summary>
        private static readonly Regex AsteriskTest = new Regex(@"^((?!\*).)*$");

        public EncodingRule(IEnumerable<RecordValidationScope> scopes = null) : base(scopes)
        {
        }

        protected override RecordValidation Validate(RecordData recordData, IEnumerable<RecordEntry> entries)
        {
            // The order of the two checks matters: for a 6-bit value such as "AB*c", only the
            // asterisk error comes back, and the lower-case letter goes unreported until the
            // asterisk is removed.
            if (!TryValidateNoAsterisks(recordData, entries, out var error))
            {
                return error;
            }

            if (!TryValidateAsciiCharacters(recordData, entries, out error))
            {
                return error;
            }

            return RecordValidation.Success(recordData);
        }

        private static bool TryValidateAsciiCharacters(RecordData recordData, IEnumerable<RecordEntry> entries, out RecordValidation error)
        {
            // Records with any other encoding skip this check and count as passing.
            if (recordData.Descriptor.TextEncoding != TextEncodingType.Ascii6Bit)
            {
                error = null;
                return true;
            }

            var entriesNotMatchTest = new Func<RecordEntry, bool>(entry => !Ascii6Test.IsMatch(entry.Value));

            var errantRecordEntries = entries
                .Where(entriesNotMatchTest)
                .Select(entry => entry)
                .ToList();

            error = errantRecordEntries.Any() ? new RecordValidation(recordData, errantRecordEntries, Resources.Validation_Record_EncodingRule_InvalidCharactersError) : null;
            return error == null;
        }

        private static bool TryValidateNoAsterisks(RecordData recordData, IEnumerable<RecordEntry> entries, out RecordValidation error)
        {
            var entriesNotMatchTest = new Func<RecordEntry, bool>(entry => !AsteriskTest.IsMatch(entry.Value));

            var errantRecordEntries = entries
                .Where(entriesNotMatchTest)
                .Select(entry => entry)
                .ToList();

            error = errantRecordEntries.Any() ? new RecordValidation(recordData, errantRecordEntries, Resources.Validation_Record_EncodingRule_ContainsAsteriskError) : null;
            return error == null;
        }

        /// <summary>
        /// Returns this same instance rather than a new one.
        /// </summary>
        public override IRecordValidationRule Clone()
        {
            return this;
        }
    }
}
