/*
 * A tag-level validation rule carrying a list of RecordType exclusions, kept in XML as one
 * comma-separated Exclusions attribute of enum names. Reading replaces the empty starting list
 * only when the attribute exists and throws on the first entry that is not a valid RecordType
 * name. Writing joins the names with commas.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class UniqueRecordRule : ITagValidationRule
    {
        public List<RecordType> Exclusions { get; set; }

        public UniqueRecordRule(XElement uniqueRecordRuleElement = null)
        {
            Exclusions = new List<RecordType>();

            if (uniqueRecordRuleElement != null)
            {
                Deserialize(uniqueRecordRuleElement);
            }
        }

        private void Deserialize(XElement uniqueRecordRuleElement)
        {
            uniqueRecordRuleElement.CheckName("UniqueRecordRule");

            var exclusions = uniqueRecordRuleElement.GetAttributeValueOrDefault<string>("Exclusions", null)?.Split(',').ToList();

            if (exclusions != null)
            {
                Exclusions = new List<RecordType>();
                foreach (var exclusion in exclusions)
                {
                    // An empty attribute splits into one empty string, which fails to parse and
                    // throws here.
                    if (!Enum.TryParse(exclusion, out RecordType parsedExclusion))
                    {
                        throw new Exception("Invalid Exclusion in UniqueRecordRule.");
                    }

                    Exclusions.Add(parsedExclusion);
                }
            }
        }

        public XElement Serialize()
        {
            var uniqueRuleElement = new XElement("UniqueRecordRule");

            var exclusions = "";
            foreach (var exclusion in Exclusions)
            {
                // For two exclusions the loop builds a leading-comma string like ",X,Y", and
                // Substring(1) trims it to "X,Y"; with none, no attribute is written.
                exclusions += "," + exclusion.ToString();
            }
            if (exclusions != "")
                uniqueRuleElement.SetAttributeValue("Exclusions", exclusions.Substring(1));

            return uniqueRuleElement;
        }
    }
}
