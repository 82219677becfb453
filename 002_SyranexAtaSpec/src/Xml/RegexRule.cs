/*
 * Reads and writes a RegexRule element holding an Id, a Pattern string and a Description, as one
 * of the TEI validation rules.
 */
using Syranex.Ata.Spec.Extensions;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class RegexRule : ITeiValidationRule
    {
        public RegexRule(XElement regexRuleElement = null)
        {
            if (regexRuleElement != null)
            {
                Deserialize(regexRuleElement);
            }
        }

        private void Deserialize(XElement regexRuleElement)
        {
            regexRuleElement.CheckName("RegexRule");

            Id = regexRuleElement.GetAttributeValueOrDefault<string>("Id");
            Description = regexRuleElement.GetAttributeValueOrDefault<string>("Description", string.Empty);
            // Pattern is kept as plain text. No regular expression is built or checked while
            // loading.
            Pattern = regexRuleElement.GetAttributeValue<string>("Pattern");
            Description = regexRuleElement.GetAttributeValueOrDefault<string>("Description", string.Empty);
        }

        public XElement Serialize()
        {
            var regexRuleElement = new XElement("RegexRule");
            regexRuleElement.SetAttributeValue("Id", Id);
            // SetAttributeValue skips only null values, so an empty-string Description is still
            // written as an attribute, while a null Id is left out.
            regexRuleElement.SetAttributeValue("Description", Description);
            regexRuleElement.SetAttributeValue("Pattern", Pattern);

            return regexRuleElement;
        }

        public string Id { get; set; }
        public string Pattern { get; set; }
        public string Description { get; set; }
    }
}
