/*
 * A tag-level validation rule with no settings. Reading only calls CheckName with
 * SingleRecordCrcRule, and Serialize emits an empty element of the same name, which is the name
 * ValidationRuleFactory matches to rebuild it.
 */
using System.Xml.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class SingleRecordCrcRule : ITagValidationRule
    {
        public SingleRecordCrcRule(XElement singleRecordCrcRuleElement = null)
        {
            if (singleRecordCrcRuleElement != null)
            {
                Deserialize(singleRecordCrcRuleElement);
            }
        }

        private void Deserialize(XElement singleRecordCrcRuleElement)
        {
            singleRecordCrcRuleElement.CheckName("SingleRecordCrcRule");
        }

        public XElement Serialize()
        {
            var singleRecordCrcRuleElement = new XElement("SingleRecordCrcRule");

            return singleRecordCrcRuleElement;
        }
    }
}
