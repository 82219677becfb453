/*
 * Base class for EPC settings that read from and write to XML. The element name is always the
 * subclass name: the constructor checks it and Serialize writes it, so a Filter maps to a Filter
 * element. Reading fills the optional flags, the default value, an optional Link and TEI
 * validation rules built by TeiValidationRuleFactory. Serialize writes them back.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using static Syranex.Ata.Spec.Xml.ValidationRuleFactory;

namespace Syranex.Ata.Spec.Xml
{
    public abstract class EpcSetting
    {
        public List<ITeiValidationRule> ValidationRules { get; set; }
        public Link Link { get; set; }
        public bool? IsEnabled { get; set; }
        public bool? IsVisible { get; set; }        
        public string DefaultValue { get; set; }

        protected EpcSetting(XElement epcSettingElement = null)
        {
            ValidationRules = new List<ITeiValidationRule>();

            if (epcSettingElement != null)
            {
                Deserialize(epcSettingElement);
            }
        }

        private void Deserialize(XElement epcSettingElement)
        {
            // Because the check uses the runtime type name, each subclass accepts only an element
            // with its own name.
            epcSettingElement.CheckName(GetType().Name);

            // These explicit casts give null when the attribute is missing, so unset values stay
            // null. Text that is not a valid boolean throws FormatException.
            IsEnabled = (bool?)epcSettingElement.Attribute("IsEnabled");
            IsVisible = (bool?)epcSettingElement.Attribute("IsVisible");
            DefaultValue = (string)epcSettingElement.Attribute("DefaultValue");

            // Only the first Link child is read.
            if (epcSettingElement.Element("Link") != null)
            {
                Link = new Link(epcSettingElement.Element("Link"));
            }

            var validationRulesElement = epcSettingElement.Element("ValidationRules");

            if (validationRulesElement != null)
            {
                ValidationRules = new List<ITeiValidationRule>();
                // Every child element is handed to the factory, whatever its name.
                foreach (var validationRule in validationRulesElement.Elements())
                {
                    ValidationRules.Add(TeiValidationRuleFactory(validationRule));
                }
            }
        }

        public XElement Serialize()
        {
            XElement root = new XElement(GetType().Name);
            // SetAttributeValue with a null value writes no attribute, so properties that are null
            // are left out and read back as null.
            root.SetAttributeValue("IsEnabled", IsEnabled);
            root.SetAttributeValue("IsVisible", IsVisible);
            root.SetAttributeValue("DefaultValue", DefaultValue);

            // Adding null is ignored, so a missing Link writes nothing.
            root.Add(Link?.Serialize());

            // An empty rule list writes no ValidationRules element at all.
            if (ValidationRules.Any())
            {
                var validationRulesElement = new XElement("ValidationRules");
                foreach (var validationRule in ValidationRules)
                {
                    validationRulesElement.Add(validationRule.Serialize());
                }
                root.Add(validationRulesElement);
            }

            return root;
        }
    }
}
