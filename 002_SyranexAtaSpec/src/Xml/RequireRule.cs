/*
 * A record-level validation rule that names a list of Tei entries and carries an optional
 * IgnoreWhenEmpty flag. The Tei names travel as one comma-separated Teis attribute, split on read
 * and joined on write. The flag is read only when its attribute is present.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class RequireRule : IRecordValidationRule
    {
        public List<string> Teis { get; set; }
        public bool? IgnoreWhenEmpty { get; set; }

        public RequireRule(XElement requireRuleElement = null)
        {
            Teis = new List<string>();

            if (requireRuleElement != null)
            {
                Deserialize(requireRuleElement);
            }
        }

        private void Deserialize(XElement requireRuleElement)
        {
            requireRuleElement.CheckName("RequireRule");

            // An absent attribute, as Serialize writes for an empty list, reads as an empty list.
            Teis = requireRuleElement.GetAttributeValueOrDefault<string>("Teis")?.Split(',').ToList() ?? new List<string>();

            if (requireRuleElement.Attribute("IgnoreWhenEmpty") != null)
            {
                // Stays null when the attribute is absent, and Serialize then writes no
                // IgnoreWhenEmpty attribute, because SetAttributeValue with null adds nothing.
                IgnoreWhenEmpty = requireRuleElement.GetAttributeValue<bool>("IgnoreWhenEmpty");
            }
        }

        public XElement Serialize()
        {
            var requireRuleElement = new XElement(nameof(RequireRule));

            var teis = "";
            foreach (var tei in Teis)
            {
                // For ["A","B"] the loop builds ",A,B", and Substring(1) drops the leading comma
                // to give "A,B".
                teis += "," + tei;
            }
            if (teis != "")
                requireRuleElement.SetAttributeValue("Teis", teis.Substring(1));

            // A set value goes through XElement's conversion, so true is written as the lowercase
            // string "true".
            requireRuleElement.SetAttributeValue("IgnoreWhenEmpty", IgnoreWhenEmpty);

            return requireRuleElement;
        }
    }
}
