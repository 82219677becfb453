/*
 * Accepts a value only when it exactly equals the Value of one of the allowed options. A failed
 * check lists every allowed value in the error. The description has a header line, then one "value
 * : display" line per option.
 */
using System;
using System.Linq;
using System.Text;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.TeiRules
{
    public class AllowableValueRule : ITeiValidationRule
    {
        private readonly OptionCollection _allowedOptions;

        public AllowableValueRule(OptionCollection allowedOptions)
        {
            _allowedOptions = allowedOptions ?? throw new ArgumentNullException(nameof(allowedOptions));
        }

        public TeiValidation Validate(string value)
        {
            // The string == comparison is ordinal and case-sensitive, so "a" does not match an
            // option "A".
            if (_allowedOptions.Any(o => o.Value == value))
                return TeiValidation.Success;
            // Example: options "A" and "B" put "A, B" into the error format.
            var error = string.Format(Resources.Validation_Tei_AllowableValueRule_ErrorFormat,
                string.Join(", ", _allowedOptions.Select(o => o.Value)));
            return new TeiValidation(error);
        }

        /// <summary>
        /// The same instance is returned instead of a copy.
        /// </summary>
        ITeiValidationRule ITeiValidationRule.Clone() => this;

        public string Description
        {
            get
            {
                var sb = new StringBuilder();
                sb.AppendLine(Resources.Validation_Tei_AllowableValueRule_DescriptionHeader);
                // Options are listed in the collection's own order.
                foreach (var option in _allowedOptions)
                    sb.AppendLine(option.Value + " : " + option.Display);
                return sb.ToString();
            }
        }
    }
}
