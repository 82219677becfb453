/*
 * Reads and writes a DateRule element that holds a Format string and a Description, as one of the
 * TEI validation rules.
 */
using Syranex.Ata.Spec.Extensions;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class DateRule : ITeiValidationRule
    {
        public DateRule(XElement dateRuleElement = null)
        {
            if (dateRuleElement != null)
            {
                Deserialize(dateRuleElement);
            }
        }

        private void Deserialize(XElement dateRuleElement)
        {
            dateRuleElement.CheckName("DateRule");

            // Format is read with GetAttributeValue and Description with the OrDefault variant.
            // Serialize writes both back under the same attribute names.
            Format = dateRuleElement.GetAttributeValue<string>("Format");
            Description = dateRuleElement.GetAttributeValueOrDefault<string>("Description");
        }

        public XElement Serialize()
        {
            var dateRuleElement = new XElement("DateRule");
            dateRuleElement.SetAttributeValue("Format", Format);
            // A null Description writes no attribute, which matches an input element that had
            // none.
            dateRuleElement.SetAttributeValue("Description", Description);

            return dateRuleElement;
        }

        public string Format { get; set; }
        public string Description { get; set; }
    }
}
