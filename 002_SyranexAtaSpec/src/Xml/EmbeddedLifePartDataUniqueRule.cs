/*
 * Reads and writes an EmbeddedLifePartDataUniqueRule element, a record validation rule whose only
 * data is the comma-separated Exclusions attribute, held as a list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class EmbeddedLifePartDataUniqueRule : IRecordValidationRule
    {
        public EmbeddedLifePartDataUniqueRule(XElement uniqueRuleElement = null)
        {
            // The list starts empty, so a rule built in code has no Exclusions attribute when
            // serialized.
            Exclusions = new List<string>();

            if (uniqueRuleElement != null)
            {
                Deserialize(uniqueRuleElement);
            }
        }

        private void Deserialize(XElement uniqueRuleElement)
        {
            uniqueRuleElement.CheckName("EmbeddedLifePartDataUniqueRule");
            // The split result replaces the list, and items keep any spaces: "X, Y" gives "X" and
            // " Y".
            Exclusions = uniqueRuleElement.GetAttributeValueOrDefault<string>("Exclusions", string.Empty).Split(',').ToList();
        }

        public XElement Serialize()
        {
            var uniqueRuleElement = new XElement("EmbeddedLifePartDataUniqueRule");

            string ex = "";
            // Builds ",X,Y" and writes "X,Y" after cutting the first character.
            foreach (string e in Exclusions)
            {
                ex += "," + e;
            }
            if (ex != "")
            {
                uniqueRuleElement.SetAttributeValue("Exclusions", ex.Substring(1));
            }

            return uniqueRuleElement;
        }

        public List<string> Exclusions { get; set; }
    }
}
