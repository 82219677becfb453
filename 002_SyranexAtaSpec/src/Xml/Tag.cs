/*
 * The XML model of a tag: an optional format, an optional table of contents, a list of records and
 * tag-level validation rules. Deserialize reads these from a Tag element, building rules through
 * TagValidationRuleFactory. Serialize writes them back in the same order: format, table of
 * contents, records, rules. Both lists are created in the constructor, so they are empty rather
 * than null when their elements are absent.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using static Syranex.Ata.Spec.Xml.ValidationRuleFactory;

namespace Syranex.Ata.Spec.Xml
{
    public class Tag
    {
        public TagFormatType? Format { get; set; }
        public TableOfContents TableOfContents { get; set; }
        public List<Record> Records { get; set; }
        public List<ITagValidationRule> ValidationRules { get; set; }

        public Tag(XElement tagElement = null)
        {
            Records = new List<Record>();
            ValidationRules = new List<ITagValidationRule>();

            if (tagElement != null)
            {
                Deserialize(tagElement);
            }
        }

        private void Deserialize(XElement tagElement)
        {
            tagElement.CheckName("Tag");

            // The format is parsed only when the attribute exists; otherwise Format stays null.
            if (tagElement.Attribute("Format") != null)
            {
                Format = tagElement.GetAttributeValue<TagFormatType>("Format");
            }
            // Only the first TableOfContents child is read.
            if (tagElement.Element("TableOfContents") != null)
            {
                TableOfContents = new TableOfContents(tagElement.Element("TableOfContents"));
            }
            // Records are read in document order, and a tag with no Record children keeps an empty
            // list.
            foreach (var recordElement in tagElement.Elements("Record"))
            {
                Records.Add(new Record(recordElement));
            }

            var validationRulesElement = tagElement.Element("ValidationRules");
            if (validationRulesElement != null)
            {
                // Every child of ValidationRules goes to the factory, whatever its name.
                foreach (var validationRule in validationRulesElement.Elements())
                {
                    ValidationRules.Add(TagValidationRuleFactory(validationRule));
                }
            }
        }

        public XElement Serialize()
        {
            var result = new XElement("Tag");
            // A null Format writes no attribute.
            result.SetAttributeValue("Format", Format);
            // Adding null is ignored, so a missing table of contents writes nothing.
            result.Add(TableOfContents?.Serialize());
            foreach (var record in Records)
            {
                result.Add(record.Serialize());
            }

            // An empty rule list writes no ValidationRules element, so an empty ValidationRules
            // element that was read in is not written back out.
            if (ValidationRules.Any())
            {
                var validationRulesElement = new XElement("ValidationRules");
                foreach (var validationRule in ValidationRules)
                {
                    validationRulesElement.Add(validationRule.Serialize());
                }
                result.Add(validationRulesElement);
            }

            return result;
        }
    }
}
