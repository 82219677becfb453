/*
 * Models one TEI entry from the spec (key, name, trimmed description, conditions and validation
 * rules) and loads it from or saves it to a Tei element. ValidationRuleFactory turns rule elements
 * into typed rule objects, and Serialize writes them back through each rule's own Serialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class Tei
    {
        public Tei(XElement teiElement = null)
        {
            // Both lists exist before Deserialize runs, and Deserialize adds to them. A Tei built
            // in code therefore serializes with no conditions or rules.
            ValidationRules = new List<ITeiValidationRule>();
            Conditions = new List<SpecTeiCondition>();
            
            if (teiElement != null)
            {
                Deserialize(teiElement);
            }
        }

        private void Deserialize(XElement teiElement)
        {
            teiElement.CheckName("Tei");

            Name = teiElement.GetAttributeValueOrDefault<string>("Name");
            Key = teiElement.GetAttributeValueOrDefault<string>("Key");


            var description = teiElement.Element("Description");
            // Whitespace around the Description text is trimmed, so it is not kept across a round
            // trip.
            Description = description?.GetValue<string>().Trim();
            
            foreach (var condition in teiElement.Elements("Condition"))
            {
                Conditions.Add(new SpecTeiCondition(condition));
            }

            var validationRulesElement = teiElement.Element("ValidationRules");

            // Anything placed after this return is skipped for a TEI without rules, so keep other
            // reading above it.
            if (validationRulesElement == null)
            {
                return;
            }

            // Every child element is passed to the factory in document order, whatever its name.
            foreach (var rule in validationRulesElement.Elements())
            {
                ValidationRules.Add(ValidationRuleFactory.TeiValidationRuleFactory(rule));
            }

        }

        public XElement Serialize()
        {
            var teiElement = new XElement("Tei");
            teiElement.SetAttributeValue("Key", Key);
            teiElement.SetAttributeValue("Name", Name);
            if (Description != null)
            {
                teiElement.Add(new XElement("Description", Description));
            }
            

            foreach (var condition in Conditions)
            {
                teiElement.Add(condition.Serialize());
            }

            // The wrapper is written only when there are rules. Its absence reads back as an empty
            // list.
            if (ValidationRules.Any())
            {
                var validationRulesElement = new XElement("ValidationRules");
                foreach (var rule in ValidationRules)
                {
                    validationRulesElement.Add(rule.Serialize());
                }
                teiElement.Add(validationRulesElement);
            }

            return teiElement;
        }

        public string Key { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public List<ITeiValidationRule> ValidationRules { get; set; }
        public List<SpecTeiCondition> Conditions { get; set; }
    }
}
