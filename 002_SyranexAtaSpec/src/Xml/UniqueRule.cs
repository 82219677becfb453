/*
 * A record-level validation rule that holds a list of excluded names, stored as a single
 * comma-separated Exclusions attribute that is split on read and joined on write. Unlike
 * UniqueRecordRule, its entries stay plain strings and are never parsed.
 */
using Syranex.Ata.Spec.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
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

            // An absent attribute, as Serialize writes for an empty list, reads as an empty list.
            Exclusions = uniqueRuleElement.GetAttributeValueOrDefault<string>("Exclusions")?.Split(',').ToList() ?? new List<string>();
        }

        public XElement Serialize()
        {
            var uniqueRuleElement = new XElement("UniqueRule");

            // An empty list writes no Exclusions attribute.
            var exclusions = "";
            foreach (var exclusion in Exclusions)
            {
                // Each entry is prefixed with a comma and Substring(1) removes the first:
                // ["A","B"] becomes "A,B". A single empty entry gives ",", which writes an empty
                // attribute that reads back as that one empty entry.
                exclusions += "," + exclusion;
            }
            if (exclusions != "")
                uniqueRuleElement.SetAttributeValue("Exclusions", exclusions.Substring(1));

            return uniqueRuleElement;
        }
    }
}
