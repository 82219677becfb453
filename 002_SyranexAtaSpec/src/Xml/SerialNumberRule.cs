/*
 * A record-level validation rule with no settings. Reading does nothing but call CheckName with
 * SerialNumberRule, and writing produces an empty element of that name, so the rule round-trips as
 * a bare marker.
 */
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class SerialNumberRule : IRecordValidationRule
    {
        public SerialNumberRule(XElement serialNumberRuleElement = null)
        {
            if (serialNumberRuleElement != null)
            {
                Deserialize(serialNumberRuleElement);
            }
        }

        private void Deserialize(XElement serialNumberRuleElement)
        {
            serialNumberRuleElement.CheckName("SerialNumberRule");
        }

        public XElement Serialize()
        {
            var serialNumberRuleElement = new XElement("SerialNumberRule");

            return serialNumberRuleElement;
        }
    }
}
