/*
 * A record-level validation rule with no settings. Deserialize only hands the element to CheckName
 * with WeightRule, and Serialize returns an empty WeightRule element, which the record factory
 * maps back to this class.
 */
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class WeightRule : IRecordValidationRule
    {
        public WeightRule(XElement weightRuleElement = null)
        {
            if (weightRuleElement != null)
            {
                Deserialize(weightRuleElement);
            }
        }

        private void Deserialize(XElement weightRuleElement)
        {
            weightRuleElement.CheckName("WeightRule");
        }

        public XElement Serialize()
        {
            var weightRuleElement = new XElement("WeightRule");

            return weightRuleElement;
        }
    }
}
