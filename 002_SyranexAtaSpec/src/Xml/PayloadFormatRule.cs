/*
 * Round-trips a PayloadFormatRule element as an ITagValidationRule. The class has no properties,
 * so only its presence is stored.
 */
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class PayloadFormatRule : ITagValidationRule
    {
        public PayloadFormatRule(XElement payloadFormatRuleElement = null)
        {
            if (payloadFormatRuleElement != null)
            {
                Deserialize(payloadFormatRuleElement);
            }
        }

        private void Deserialize(XElement payloadFormatRuleElement)
        {
            // Nothing beyond the element name is read from the input.
            payloadFormatRuleElement.CheckName("PayloadFormatRule");
        }

        public XElement Serialize()
        {
            var payloadFormatRuleElement = new XElement("PayloadFormatRule");
            
            return payloadFormatRuleElement;
        }
    }
}
