/*
 * Round-trips a MultipleAllowedRule element as a record validation rule. It has no properties, so
 * only its presence is kept.
 */
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class MultipleAllowedRule : IRecordValidationRule
    {
        public MultipleAllowedRule(XElement multipleAllowedRuleElement = null)
        {
            if (multipleAllowedRuleElement != null)
            {
                Deserialize(multipleAllowedRuleElement);
            }
        }

        private void Deserialize(XElement multipleAllowedRuleElement)
        {
            // Only the name is checked, and attributes on the input are not kept for Serialize.
            multipleAllowedRuleElement.CheckName("MultipleAllowedRule");
        }

        public XElement Serialize()
        {
            var multipleAllowedRuleElement = new XElement("MultipleAllowedRule");

            return multipleAllowedRuleElement;
        }
    }
}
