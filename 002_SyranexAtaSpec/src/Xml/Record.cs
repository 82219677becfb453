/*
 * Converts a Record XML element to and from an object that holds optional record attributes, its
 * Tei children and its record-level validation rules. Each attribute is read only when present, so
 * a missing one leaves its nullable property null. Serialize then writes no attribute for that
 * property, because SetAttributeValue with null adds nothing. Rules inside the ValidationRules
 * wrapper are built through ValidationRuleFactory by element name, and Serialize recreates that
 * wrapper only when at least one rule exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class Record
    {
        public RecordType? Type { get; set; }
        public TextEncodingType? Encoding { get; set; }
        public byte? BusinessDataVersion { get; set; }
        public byte? DataRecordVersion { get; set; }
        public List<Tei> Teis { get; set; }
        public List<IRecordValidationRule> ValidationRules { get; set; }

        public Record(XElement recordElement = null)
        {
            Teis = new List<Tei>();
            ValidationRules = new List<IRecordValidationRule>();

            if (recordElement != null)
            {
                Deserialize(recordElement);
            }
        }

        private void Deserialize(XElement recordElement)
        {
            recordElement.CheckName("Record");

            // Each presence test leaves the property null when the attribute is absent, so a
            // record can tell "not given" apart from any real value.
            if (recordElement.Attribute("Type") != null)
            {
                Type = recordElement.GetAttributeValue<RecordType>("Type");
            }
            if (recordElement.Attribute("Encoding") != null)
            {
                Encoding = recordElement.GetAttributeValue<TextEncodingType>("Encoding");
            }
            if (recordElement.Attribute("BusinessDataVersion") != null)
            {
                // The result is stored as a byte, so only 0 to 255 can be held.
                BusinessDataVersion = recordElement.GetAttributeValueOrDefault<byte>("BusinessDataVersion");
            }
            if (recordElement.Attribute("DataRecordVersion") != null)
            {
                DataRecordVersion = recordElement.GetAttributeValueOrDefault<byte>("DataRecordVersion");
            }

            foreach (var teiElement in recordElement.Elements("Tei"))
            {
                Teis.Add(new Tei(teiElement));
            }

            // Element returns only the first ValidationRules child, so rules in any later wrapper
            // are not read.
            var validationRulesElement = recordElement.Element("ValidationRules");
            if (validationRulesElement != null)
            {
                foreach (var validationRuleElement in validationRulesElement.Elements())
                {
                    // The factory picks the rule class from the child's local name and throws for
                    // an unknown name, so one unrecognized rule stops the whole Record from being
                    // built.
                    ValidationRules.Add(ValidationRuleFactory.RecordValidationRuleFactory(validationRuleElement));
                }
            }
        }

        public XElement Serialize()
        {
            var recordElement = new XElement("Record");

            recordElement.SetAttributeValue("Type", Type);
            recordElement.SetAttributeValue("Encoding", Encoding);
            recordElement.SetAttributeValue("BusinessDataVersion", BusinessDataVersion);
            recordElement.SetAttributeValue("DataRecordVersion", DataRecordVersion);

            foreach (var tei in Teis)
            {
                recordElement.Add(tei.Serialize());
            }

            // No empty wrapper is written, and reading a record without one leaves the list empty,
            // so an empty list round-trips unchanged.
            if (ValidationRules.Any())
            {
                var validationRulesElement = new XElement("ValidationRules");

                foreach (var validationRule in ValidationRules)
                {
                    validationRulesElement.Add(validationRule.Serialize());
                }

                recordElement.Add(validationRulesElement);
            }

            return recordElement;
        }


    }
}
