/*
 * Reads and writes the EmbeddedCategoryGroupRule entries under an EmbeddedCategoryGroupRules
 * element, and delegates the contents of each entry to EmbeddedCategoryGroupRule.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Extensions;

    public class EmbeddedCategoryGroupRules : List<EmbeddedCategoryGroupRule>
    {
        public EmbeddedCategoryGroupRules(XElement element = null)
        {
            if (element != null)
            {
                Deserialize(element);
            }
        }

        private void Deserialize(XElement rules)
        {
            rules.CheckName("EmbeddedCategoryGroupRules");
            // Only children with exactly this name are collected, in document order; ToList
            // materialises them before the list is filled.
            List<XElement> ruleElements = rules.Elements("EmbeddedCategoryGroupRule").ToList();
            if (!ruleElements.Any())
            {
                return;
            }
            foreach (XElement ruleElement in ruleElements)
            {
                Add(new EmbeddedCategoryGroupRule(ruleElement));
            }
        }

        public XElement Serialize()
        {
            // An empty list still produces an empty EmbeddedCategoryGroupRules element, so an
            // input element that is present but empty round-trips as such.
            XElement embeddedCategoryGroupRulesElement = new XElement("EmbeddedCategoryGroupRules");
            foreach (EmbeddedCategoryGroupRule rule in this)
            {
                embeddedCategoryGroupRulesElement.Add(rule.Serialize());
            }
            return embeddedCategoryGroupRulesElement;
        }
    }
}
