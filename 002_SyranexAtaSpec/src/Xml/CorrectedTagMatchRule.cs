/*
 * Round-trips a CorrectedTagMatchRule element that has no attributes, as an ITagValidationRule.
 * The rule has no settings, so the element's presence is the only data it carries.
 */
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class CorrectedTagMatchRule : ITagValidationRule
    {
        public CorrectedTagMatchRule(XElement correctedTagMatchRuleElement = null)
        {
            if (correctedTagMatchRuleElement != null)
            {
                Deserialize(correctedTagMatchRuleElement);
            }
        }

        private void Deserialize(XElement correctedTagMatchRuleElement)
        {
            // Only the element name is checked. Attributes or children on the input are not read
            // and are gone after Serialize.
            correctedTagMatchRuleElement.CheckName("CorrectedTagMatchRule");
        }

        public XElement Serialize()
        {
            var correctedTagMatchRuleElement = new XElement("CorrectedTagMatchRule");
            
            return correctedTagMatchRuleElement;
        }
    }
}
