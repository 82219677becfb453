/*
 * Builds the root AtaModel object graph from an AtaModel XML element and writes it back out. Each
 * optional child section is handed to its own class: ApplicationConfiguration, OptionCollections,
 * TagProfiles, TeiSources, AtaSpecs and Workflows. Validation rules are instead turned into rule
 * objects one child at a time by ValidationRuleFactory. Serialize walks the same sections in a
 * fixed order and emits only those that are set.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Extensions;

    public class AtaModel
    {
        public ApplicationConfiguration ApplicationConfiguration { get; set; }
        public List<ITeiValidationRule> ValidationRules { get; set; }
        public OptionCollections OptionCollections { get; set; }
        public TagProfiles TagProfiles { get; set; }
        public TeiSources TeiSources { get; set; }
        public AtaSpecs AtaSpecs { get; set; }
        public Workflows Workflows { get; set; }

        public AtaModel(XElement ataModelElement = null)
        {
            // ValidationRules is created before any parsing, so it is a usable empty list even
            // when no element is given or the element has no ValidationRules child.
            ValidationRules = new List<ITeiValidationRule>();
            if (ataModelElement != null)
            {
                Deserialize(ataModelElement);
            }
        }

        private void Deserialize(XElement ataModelElement)
        {
            ataModelElement.CheckName("AtaModel");
            // Each section is looked up by name with Element, which returns the first match. A
            // missing section leaves its property null, and Serialize then skips it.
            if (ataModelElement.Element("ApplicationConfiguration") != null)
            {
                ApplicationConfiguration = new ApplicationConfiguration(ataModelElement.Element("ApplicationConfiguration"));
            }
            XElement validationRulesElement = ataModelElement.Element("ValidationRules");
            if (validationRulesElement != null)
            {
                // Every child of ValidationRules is passed to the factory whatever its name, and
                // the rules are kept in document order.
                foreach (XElement ruleElement in validationRulesElement.Elements())
                {
                    ValidationRules.Add(ValidationRuleFactory.TeiValidationRuleFactory(ruleElement));
                }
            }
            if (ataModelElement.Element("OptionCollections") != null)
            {
                OptionCollections = new OptionCollections(ataModelElement.Element("OptionCollections"));
            }
            if (ataModelElement.Element("TagProfiles") != null)
            {
                TagProfiles = new TagProfiles(ataModelElement.Element("TagProfiles"));
            }
            if (ataModelElement.Element("TeiSources") != null)
            {
                TeiSources = new TeiSources(ataModelElement.Element("TeiSources"));
            }
            if (ataModelElement.Element("AtaSpecs") != null)
            {
                AtaSpecs = new AtaSpecs(ataModelElement.Element("AtaSpecs"));
            }
            if (ataModelElement.Element("Workflows") != null)
            {
                Workflows = new Workflows(ataModelElement.Element("Workflows"));
            }
        }

        public XElement Serialize()
        {
            XElement ataModelElement = new XElement("AtaModel");
            // A null section yields null here, which Add ignores. Output order is therefore fixed
            // as ApplicationConfiguration, ValidationRules, OptionCollections, TagProfiles,
            // TeiSources, AtaSpecs, Workflows, whatever the input order was.
            ataModelElement.Add(ApplicationConfiguration?.Serialize());
            // The ValidationRules wrapper is written only when the list has entries, so an empty
            // ValidationRules element in the input does not come back on output. The other
            // sections, by contrast, reappear as empty elements when they were present but empty.
            if (ValidationRules.Any())
            {
                XElement ruleList = new XElement("ValidationRules");
                foreach (ITeiValidationRule teiRule in ValidationRules)
                {
                    ruleList.Add(teiRule.Serialize());
                }
                ataModelElement.Add(ruleList);
            }
            ataModelElement.Add(OptionCollections?.Serialize());
            ataModelElement.Add(TagProfiles?.Serialize());
            ataModelElement.Add(TeiSources?.Serialize());
            ataModelElement.Add(AtaSpecs?.Serialize());
            ataModelElement.Add(Workflows?.Serialize());
            return ataModelElement;
        }
    }
}
