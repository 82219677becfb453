/*
 * Round-trips a CurrentDataContentRule element as an ITagValidationRule. The class has no
 * properties, so loading and saving keep only the fact that the rule is present.
 */
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class CurrentDataContentRule : ITagValidationRule
    {
        public CurrentDataContentRule(XElement currentDataContentRuleElement = null)
        {
            if (currentDataContentRuleElement != null)
            {
                Deserialize(currentDataContentRuleElement);
            }
        }

        private void Deserialize(XElement currentDataContentRuleElement)
        {
            // Nothing beyond the name is read, so Serialize always emits a bare element whatever
            // the input held.
            currentDataContentRuleElement.CheckName("CurrentDataContentRule");
        }

        public XElement Serialize()
        {
            var currentDataContentRuleElement = new XElement("CurrentDataContentRule");

            return currentDataContentRuleElement;
        }
    }
}
