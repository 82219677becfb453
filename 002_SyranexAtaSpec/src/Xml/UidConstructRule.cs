/*
 * A record-level validation rule with no settings. Deserialize only passes the element to
 * CheckName with UidConstructRule, and Serialize returns an empty element of that name, so nothing
 * beyond the name is kept.
 */
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class UidConstructRule : IRecordValidationRule
    {
        public UidConstructRule(XElement uidConstructRuleElement = null)
        {
            if (uidConstructRuleElement != null)
            {
                Deserialize(uidConstructRuleElement);
            }
        }

        private void Deserialize(XElement uidConstructRuleElement)
        {
            uidConstructRuleElement.CheckName("UidConstructRule");
        }

        public XElement Serialize()
        {
            var uidConstructRuleElement = new XElement("UidConstructRule");

            return uidConstructRuleElement;
        }
    }
}
