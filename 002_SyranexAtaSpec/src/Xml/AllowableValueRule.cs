/*
 * Maps an AllowableValueRule XML element to two string properties and back, so a TEI validation
 * rule can be loaded from the spec XML and written out again.
 */
using Syranex.Ata.Spec.Extensions;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class AllowableValueRule : ITeiValidationRule
    {
        /// <summary>
        /// Passing null gives an empty rule to fill in code. Passing an element fills the rule from
        /// that element's attributes.
        /// </summary>
        public AllowableValueRule(XElement allowableValueRuleElement = null)
        {
            if (allowableValueRuleElement != null)
            {
                Deserialize(allowableValueRuleElement);
            }
        }

        private void Deserialize(XElement allowableValueRuleElement)
        {
            allowableValueRuleElement.CheckName("AllowableValueRule");

            OptionCollectionRef = allowableValueRuleElement.GetAttributeValue<string>("OptionCollectionRef");
            Description = allowableValueRuleElement.GetAttributeValueOrDefault<string>("Description");
        }

        public XElement Serialize()
        {
            var allowableValueRuleElement = new XElement("AllowableValueRule");
            allowableValueRuleElement.SetAttributeValue("OptionCollectionRef", OptionCollectionRef);
            // An unset Description is null, and SetAttributeValue with a null value adds no
            // attribute, so the output leaves it out.
            allowableValueRuleElement.SetAttributeValue("Description", Description);

            return allowableValueRuleElement;
        }

        public string OptionCollectionRef { get; set; }
        public string Description { get; set; }
    }
}
