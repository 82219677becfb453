/*
 * Accepts a value only when it parses exactly against a fixed date format using invariant culture.
 * The constructor rejects formats that cannot round-trip. Errors and the description both quote
 * the format.
 */
using System;
using System.Globalization;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.TeiRules
{
    public class DateRule : ITeiValidationRule
    {
        public string Format { get; }

        public DateRule(string format)
        {
            // A format is accepted only if the current time, formatted with it, parses back with
            // the same format. Any exception in either step counts as invalid.
            if (!IsValidDateTimeFormat(format))
                throw new ArgumentException(Resources.Validation_Tei_DateRule_InvalidDateFormatString, nameof(format));
            Format = format;
        }

        public TeiValidation Validate(string value)
        {
            // A null value is checked as an empty string.
            value = value ?? string.Empty;
            DateTime date;
            // TryParseExact with DateTimeStyles.None allows no leading or trailing whitespace and
            // rejects impossible values. For example, a month of 13 fails under "yyyy-MM-dd" even
            // when the digit layout fits.
            if (!DateTime.TryParseExact(value, Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return new TeiValidation(string.Format(Resources.Validation_Tei_DateRule_ErrorFormat, Format));
            return TeiValidation.Success;
        }

        ITeiValidationRule ITeiValidationRule.Clone() => this;

        public string Description =>
            string.Format(Resources.Validation_Tei_DateRule_DescriptionFormat, Format);

        private static bool IsValidDateTimeFormat(string format)
        {
            try
            {
                DateTime.ParseExact(DateTime.Now.ToString(format, CultureInfo.InvariantCulture), format, CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
