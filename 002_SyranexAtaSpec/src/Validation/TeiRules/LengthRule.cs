/*
 * Checks that a value's length falls within inclusive bounds. It reports too-short or too-long
 * values with the limit and the actual length. The constructor keeps both bounds non-negative and
 * ordered.
 */
using System;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.TeiRules
{
    public class LengthRule : ITeiValidationRule
    {
        public int Min { get; }

        public int Max { get; }

        public LengthRule(int min, int max)
        {
            if (min < 0)
                throw new ArgumentOutOfRangeException(nameof(min), Resources.Validation_Tei_LengthRule_LengthOutOfRangeError);
            if (max < 0)
                throw new ArgumentOutOfRangeException(nameof(max), Resources.Validation_Tei_LengthRule_LengthOutOfRangeError);
            // Equal bounds are allowed and require an exact length.
            if (min > max)
                throw new ArgumentException(Resources.Validation_Tei_LengthRule_InvalidRangeError);
            Min = min;
            Max = max;
        }

        public TeiValidation Validate(string value)
        {
            // Null counts as length zero, so it passes whenever Min is 0.
            value = value ?? string.Empty;
            // Length counts UTF-16 characters. Example: Min 2, Max 5 and "abcdef" (length 6) fail
            // the second check and report 5 and 6.
            if (value.Length < Min)
                return new TeiValidation(
                    string.Format(Resources.Validation_Tei_LengthRule_TooShortErrorFormat, Min, value.Length));
            if (value.Length > Max)
                return new TeiValidation(
                    string.Format(Resources.Validation_Tei_LengthRule_TooLongErrorFormat, Max, value.Length));
            return TeiValidation.Success;
        }

        ITeiValidationRule ITeiValidationRule.Clone() => this;

        public string Description =>
            string.Format(Resources.Validation_Tei_LengthRule_DescriptionFormat, Min, Max);
    }
}
