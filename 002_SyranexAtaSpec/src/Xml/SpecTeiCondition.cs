/*
 * Represents a Condition element, identified by its Value attribute, that carries its own Tei
 * definitions, record validation rules and RecordTeiRemove entries. Deserialize collects the Tei
 * children, every child of the first ValidationRules wrapper through ValidationRuleFactory, and
 * all RecordTeiRemove children. Serialize writes them back in that order, adding the
 * ValidationRules wrapper only when the list is non-empty. RecordTeiRemove elements sit directly
 * under Condition, with no wrapper.
 */
using Syranex.Ata.Spec.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class SpecTeiCondition
    {
        public string Value { get; set; }
        public List<Tei> Teis { get; set; }
        public List<IRecordValidationRule> ValidationRules { get; set; }
        public List<RecordTeiRemove> RecordTeiRemoves { get; set; }

        public SpecTeiCondition(XElement specTeiConditionElement = null)
        {
            Teis = new List<Tei>();
            ValidationRules = new List<IRecordValidationRule>();
            RecordTeiRemoves = new List<RecordTeiRemove>();

            if (specTeiConditionElement != null)
            {
                Deserialize(specTeiConditionElement);
            }
        }

        private void Deserialize(XElement specTeiConditionElement)
        {
            // The expected name is Condition, not the class name, and Serialize writes that same
            // name.
            specTeiConditionElement.CheckName("Condition");

            Value = specTeiConditionElement.GetAttributeValueOrDefault<string>("Value");

            foreach (var teiElement in specTeiConditionElement.Elements("Tei"))
            {
                Teis.Add(new Tei(teiElement));
            }

            if (specTeiConditionElement.Element("ValidationRules") != null)
            {
                // Only the first ValidationRules child is read. An unknown rule name inside it
                // makes the factory throw and stops the whole condition from loading.
                foreach (var validationRuleElement in specTeiConditionElement.Element("ValidationRules").Elements())
                {
                    ValidationRules.Add(ValidationRuleFactory.RecordValidationRuleFactory(validationRuleElement));
                }
            }

            if (specTeiConditionElement.Element("RecordTeiRemove") != null)
            {
                // Every direct RecordTeiRemove child is read in document order, and each one
                // parses its own RecordType and Teis attributes.
                foreach (var recordTeiRemoveElement in specTeiConditionElement.Elements("RecordTeiRemove"))
                {
                    RecordTeiRemoves.Add(new RecordTeiRemove(recordTeiRemoveElement));
                }
            }
        }

        public XElement Serialize()
        {
            var specTeiConditionElement = new XElement("Condition");

            specTeiConditionElement.SetAttributeValue("Value", Value);

            foreach (var tei in Teis)
            {
                specTeiConditionElement.Add(tei.Serialize());
            }

            // With no rules, no empty ValidationRules element is written, and reading that output
            // leaves the list empty again.
            if (ValidationRules.Any())
            {
                var validationRulesElement = new XElement("ValidationRules");

                foreach (var validationRule in ValidationRules)
                {
                    validationRulesElement.Add(validationRule.Serialize());
                }

                specTeiConditionElement.Add(validationRulesElement);
            }

            if (RecordTeiRemoves.Any())
            {
                foreach (var recordTeiRemove in RecordTeiRemoves)
                {
                    // Each entry is appended straight under Condition, which is where Deserialize
                    // looks for them.
                    specTeiConditionElement.Add(recordTeiRemove.Serialize());
                }
            }

            return specTeiConditionElement;
        }
    }
}
