/*
 * Round-trips a ManufacturerCodeRule element as a record validation rule. The class holds no
 * properties, so presence is its only data.
 */
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class ManufacturerCodeRule : IRecordValidationRule
    {
        public ManufacturerCodeRule(XElement manufacturerCodeRuleElement = null)
        {
            if (manufacturerCodeRuleElement != null)
            {
                Deserialize(manufacturerCodeRuleElement);
            }
        }

        private void Deserialize(XElement manufacturerCodeRuleElement)
        {
            // Only the name is checked. Attributes on the input do not survive a round trip.
            manufacturerCodeRuleElement.CheckName("ManufacturerCodeRule");
        }

        public XElement Serialize()
        {
            var manufacturerCodeRuleElement = new XElement("ManufacturerCodeRule");

            return manufacturerCodeRuleElement;
        }
    }
}
