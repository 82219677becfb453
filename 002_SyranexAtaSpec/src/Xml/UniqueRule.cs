using Syranex.Ata.Spec.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    /// <summary>
    /// Record-level rule whose Exclusions are data element names.
    /// </summary>
    public class UniqueRule : IRecordValidationRule
    {
        public List<string> Exclusions { get; set; }

        public UniqueRule(XElement uniqueRuleElement = null)
        {
            Exclusions = new List<string>();

            if (uniqueRuleElement != null)
            {
                Deserialize(uniqueRuleElement);
            }
        }

        private void Deserialize(XElement uniqueRuleElement)
        {
            uniqueRuleElement.CheckName("UniqueRule");

            // An absent attribute defaults to an empty string, and splitting that yields one empty
            // entry, not an empty list.
            Exclusions = uniqueRuleElement.GetAttributeValueOrDefault<string>("Exclusions", string.Empty).Split(',').ToList();
        }

        public XElement Serialize()
        {
            var uniqueRuleElement = new XElement("UniqueRule");

            // A lone empty entry joins to "," whose Substring(1) is "", so the attribute is
            // written with an empty value.
            var exclusions = "";
            foreach (var exclusion in Exclusions)
            {
                exclusions += "," + exclusion;
            }
            if (exclusions != "")
                uniqueRuleElement.SetAttributeValue("Exclusions", exclusions.Substring(1));

            return uniqueRuleElement;
        }
    }
}
