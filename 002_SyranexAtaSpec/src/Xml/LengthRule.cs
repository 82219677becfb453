/*
 * Maps a LengthRule element, with optional Min and Max bounds and a Description, to nullable
 * properties and back, as one of the TEI validation rules.
 */
using Syranex.Ata.Spec.Extensions;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class LengthRule : ITeiValidationRule
    {
        public LengthRule(XElement lengthRuleElement = null)
        {
            if (lengthRuleElement != null)
            {
                Deserialize(lengthRuleElement);
            }
        }

        private void Deserialize(XElement lengthRuleElement)
        {
            lengthRuleElement.CheckName("LengthRule");

            // The nullable int cast gives null when the attribute is absent and throws if its text
            // is not an integer. Either bound can therefore be set alone.
            Min = (int?)lengthRuleElement.Attribute("Min");
            Max = (int?)lengthRuleElement.Attribute("Max");
            Description = lengthRuleElement.GetAttributeValueOrDefault<string>("Description");
        }

        public XElement Serialize()
        {
            var lengthRuleElement = new XElement("LengthRule");
            // Null bounds add no attribute, so an unbounded side stays absent after a round trip.
            lengthRuleElement.SetAttributeValue("Min", Min);
            lengthRuleElement.SetAttributeValue("Max", Max);
            lengthRuleElement.SetAttributeValue("Description", Description);

            return lengthRuleElement;
        }

        public int? Min { get; set; }
        public int? Max { get; set; }
        public string Description { get; set; }
    }
}
