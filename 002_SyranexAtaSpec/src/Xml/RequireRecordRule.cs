/*
 * A tag-level validation rule that carries a list of RecordType values, stored in XML as one
 * comma-separated RecordTypes attribute of enum names. Reading parses every name with
 * Enum.TryParse and rejects the whole element on the first name that fails. Writing joins the enum
 * names back with commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class RequireRecordRule : ITagValidationRule
    {
        public List<RecordType> RecordTypes { get; set; }

        public RequireRecordRule(XElement requireRecordRuleElement = null)
        {
            RecordTypes = new List<RecordType>();

            if (requireRecordRuleElement != null)
            {
                Deserialize(requireRecordRuleElement);
            }
        }

        private void Deserialize(XElement requireRecordRuleElement)
        {
            requireRecordRuleElement.CheckName("RequireRecordRule");

            // When the attribute is missing, the list created in the constructor stays empty; when
            // it is present, a fresh list replaces it.
            var recordTypes = requireRecordRuleElement.GetAttributeValueOrDefault<string>("RecordTypes", null)?.Split(',').ToList();
            if (recordTypes != null)
            {
                RecordTypes = new List<RecordType>();
                foreach (var recordType in recordTypes)
                {
                    // An empty attribute value splits into one empty string, which fails to parse
                    // and throws, as does any unknown name. Enum.TryParse matches names
                    // case-sensitively here.
                    if(!Enum.TryParse(recordType, out RecordType parsedRecordType))
                    {
                        throw new Exception("Invalid RecordType in RequireRecordRule.");
                    }

                    RecordTypes.Add(parsedRecordType);
                }
            }
        }

        public XElement Serialize()
        {
            // nameof keeps the written element name equal to the class name, which is what
            // ValidationRuleFactory switches on.
            var requireRecordRuleElement = new XElement(nameof(RequireRecordRule));

            var recordTypes = "";
            foreach (var recordType in RecordTypes)
            {
                recordTypes += "," + recordType.ToString();
            }
            if (recordTypes != "")
                requireRecordRuleElement.SetAttributeValue("RecordTypes", recordTypes.Substring(1));

            return requireRecordRuleElement;
        }
    }
}
