/*
 * Reads and writes an EmbeddedLifePartDataRule element whose only data is a comma-separated
 * Exclusions attribute, kept as a list of strings for record validation.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class EmbeddedLifePartDataRule : IRecordValidationRule
    {
        public EmbeddedLifePartDataRule(XElement embeddedLifePartDataRuleElement = null)
        {
            // The list starts empty, so a rule built in code serializes without an Exclusions
            // attribute.
            Exclusions = new List<string>();

            if (embeddedLifePartDataRuleElement != null)
            {
                Deserialize(embeddedLifePartDataRuleElement);
            }
        }

        private void Deserialize(XElement embeddedLifePartDataRuleElement)
        {
            embeddedLifePartDataRuleElement.CheckName("EmbeddedLifePartDataRule");
            // This replaces the constructor's list instead of appending to it. "A,B" becomes
            // ["A","B"], and spaces around items are not trimmed.
            Exclusions = embeddedLifePartDataRuleElement.GetAttributeValueOrDefault<string>("Exclusions", string.Empty).Split(',').ToList();
        }

        public XElement Serialize()
        {
            var embeddedLifePartDataRuleElement = new XElement("EmbeddedLifePartDataRule");

            string ex = "";
            // Each item is joined with a leading comma, and the first comma is dropped, so
            // ["A","B"] writes "A,B".
            foreach (string e in Exclusions)
            {
                ex += "," + e;
            }
            if (ex != "")
            {
                embeddedLifePartDataRuleElement.SetAttributeValue("Exclusions", ex.Substring(1));
            }

            return embeddedLifePartDataRuleElement;
        }

        public List<string> Exclusions { get; set; }
    }
}
