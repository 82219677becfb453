/*
 * Round-trips a LotNumberRule element, a record validation rule with no attributes. Only the
 * element name matters.
 */
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class LotNumberRule : IRecordValidationRule
    {
        public LotNumberRule(XElement lotNumberRuleElement = null)
        {
            if (lotNumberRuleElement != null)
            {
                Deserialize(lotNumberRuleElement);
            }
        }

        private void Deserialize(XElement lotNumberRuleElement)
        {
            // Nothing else on the element is read, so Serialize emits a bare element.
            lotNumberRuleElement.CheckName("LotNumberRule");
        }

        public XElement Serialize()
        {
            var lotNumberRuleElement = new XElement("LotNumberRule");

            return lotNumberRuleElement;
        }
    }
}
