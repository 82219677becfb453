/*
 * Round-trips an EncodingRule element as a record validation rule. No attributes are read or
 * written.
 */
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class EncodingRule : IRecordValidationRule
    {
        public EncodingRule(XElement encodingRuleElement = null)
        {
            if (encodingRuleElement != null)
            {
                Deserialize(encodingRuleElement);
            }
        }

        private void Deserialize(XElement encodingRuleElement)
        {
            // The name check is the whole of deserialization for this rule.
            encodingRuleElement.CheckName("EncodingRule");
        }

        public XElement Serialize()
        {
            var encodingRuleElement = new XElement("EncodingRule");

            return encodingRuleElement;
        }
    }
}
