/*
 * Accepts a value when the regular expression finds a match in it, and puts the description into
 * the error message.
 */
using System.Text.RegularExpressions;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.TeiRules
{
    public class RegexRule : ITeiValidationRule
    {
        public Regex Regex { get; }

        public string Description { get; }

        public RegexRule(string description, string pattern)
        {
            Description = description;
            // An invalid pattern throws here when the rule is built.
            Regex = new Regex(pattern);
        }

        public TeiValidation Validate(string value)
        {
            value = value ?? string.Empty;
            // Match succeeds on any matching substring, so a whole-value check needs ^ and $ in
            // the pattern.
            if (Regex.Match(value).Success)
                return TeiValidation.Success;

            // Trim removes any surrounding whitespace left when the description is empty or
            // padded.
            var error = string.Format(Resources.Validation_Tei_RegexRule_ErrorFormat, Description).Trim();
            return new TeiValidation(error);
        }

        ITeiValidationRule ITeiValidationRule.Clone() => this;
    }
}
