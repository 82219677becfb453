/*
 * A Tei-level validation rule that holds a Ref and a Description, read from and written to
 * attributes of a TeiRule element.
 */
using Syranex.Ata.Spec.Extensions;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class TeiRule : ITeiValidationRule
    {
        public string Ref { get; set; }
        public string Description { get; set; }
        public TeiRule(XElement teiRuleElement = null)
        {
            if (teiRuleElement != null)
            {
                Deserialize(teiRuleElement);
            }
        }

        private void Deserialize(XElement teiRuleElement)
        {
            teiRuleElement.CheckName("TeiRule");

            // Ref uses GetAttributeValue while Description uses the OrDefault variant.
            Ref = teiRuleElement.GetAttributeValue<string>("Ref");
            Description = teiRuleElement.GetAttributeValueOrDefault<string>("Description");
        }

        public XElement Serialize()
        {
            var teiRuleElement = new XElement("TeiRule");

            // A null Ref or Description writes no attribute, since SetAttributeValue with null
            // adds nothing.
            teiRuleElement.SetAttributeValue("Ref", Ref);
            teiRuleElement.SetAttributeValue("Description", Description);

            return teiRuleElement;
        }
    }
}
