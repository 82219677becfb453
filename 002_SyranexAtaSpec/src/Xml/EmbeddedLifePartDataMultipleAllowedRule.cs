/*
 * Round-trips an EmbeddedLifePartDataMultipleAllowedRule element as a record validation rule. The
 * class has no properties, so the element's presence is all it records.
 */
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class EmbeddedLifePartDataMultipleAllowedRule : IRecordValidationRule
    {
        public EmbeddedLifePartDataMultipleAllowedRule(XElement multipleAllowedRuleElement = null)
        {
            if (multipleAllowedRuleElement != null)
            {
                Deserialize(multipleAllowedRuleElement);
            }
        }

        private void Deserialize(XElement multipleAllowedRuleElement)
        {
            // Only the element name is checked. Any attributes on the input are dropped by a later
            // Serialize.
            multipleAllowedRuleElement.CheckName("EmbeddedLifePartDataMultipleAllowedRule");
        }

        public XElement Serialize()
        {
            var multipleAllowedRuleElement = new XElement("EmbeddedLifePartDataMultipleAllowedRule");

            return multipleAllowedRuleElement;
        }
    }
}
