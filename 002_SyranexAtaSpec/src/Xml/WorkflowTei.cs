/*
 * A single workflow TEI field: key, record type, name and description, enabled and visible flags,
 * a default value with an optional date offset, and an input type with options. Deserialize reads
 * only attributes, from an element named after the runtime type, so ActionWorkflowTei can reuse it
 * unchanged. SerializeHelper writes the same attributes under that name. Serialize is virtual so
 * that subclasses can call the helper and append child elements.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Validation;
using System.Collections.Generic;
using System.Xml.Linq;
using static Syranex.Ata.Spec.Xml.ValidationRuleFactory;

namespace Syranex.Ata.Spec.Xml
{
    public class WorkflowTei : IWorkflowTei
    {
        public string Key { get; set; }
        public RecordType? RecordType { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<ITeiValidationRule> ValidationRules { get; set; }
        public bool? IsEnabled { get; set; }
        public bool? IsVisible { get; set; }
        public string DefaultValue { get; set; }
        public int? DateOffset { get; set; }
        public bool? CanOverrideDefaultValue { get; set; }
        public InputType? InputType { get; set; }
        public string Options { get; set; }

        public WorkflowTei(XElement workflowTeiElement = null)
        {
            if (workflowTeiElement != null)
            {
                Deserialize(workflowTeiElement);
            }
        }

        private void Deserialize(XElement workflowTeiElement)
        {
            // A plain WorkflowTei requires an element named WorkflowTei, while a subclass requires
            // its own class name.
            workflowTeiElement.CheckName(GetType().Name);
            Key = workflowTeiElement.GetAttributeValueOrDefault<string>("Key");
            if (workflowTeiElement.Attribute("RecordType") != null)
            {
                // RecordType is parsed only when the attribute exists and otherwise stays null.
                RecordType = workflowTeiElement.GetAttributeValue<RecordType>("RecordType");
            }
            Name = workflowTeiElement.GetAttributeValueOrDefault<string>("Name");
            Description = workflowTeiElement.GetAttributeValueOrDefault<string>("Description");
            // The explicit casts give null when an attribute is missing. Text that is not a valid
            // boolean, or for DateOffset not a valid integer, throws FormatException.
            IsEnabled = (bool?)workflowTeiElement.Attribute("IsEnabled");
            IsVisible = (bool?)workflowTeiElement.Attribute("IsVisible");
            DefaultValue = workflowTeiElement.GetAttributeValueOrDefault<string>("DefaultValue");
            DateOffset = (int?)workflowTeiElement.Attribute("DateOffset");
            CanOverrideDefaultValue = (bool?)workflowTeiElement.Attribute("CanOverrideDefaultValue");
            // The cast to InputType? gives both branches of the conditional one nullable type, so
            // a missing attribute yields null.
            InputType = workflowTeiElement.Attribute("InputType") != null
                ? (InputType?)workflowTeiElement.GetAttributeValue<InputType>("InputType")
                : null;
            Options = workflowTeiElement.GetAttributeValueOrDefault<string>("Options");
        }

        public virtual XElement Serialize()
        {
            return SerializeHelper();
        }

        protected XElement SerializeHelper()
        {
            // Using the runtime type name keeps the written element name equal to the name
            // Deserialize checks for each class.
            var result = new XElement(GetType().Name);
            // Null properties write no attribute, so they read back as null. The attributes are
            // written in a different order from reading, which is harmless because they are looked
            // up by name.
            result.SetAttributeValue("Key", Key);
            result.SetAttributeValue("Name", Name);
            result.SetAttributeValue("RecordType", RecordType);
            result.SetAttributeValue("InputType", InputType);
            result.SetAttributeValue("Options", Options);
            result.SetAttributeValue("DefaultValue", DefaultValue);
            result.SetAttributeValue("Description", Description);
            result.SetAttributeValue("IsEnabled", IsEnabled);
            result.SetAttributeValue("IsVisible", IsVisible);
            result.SetAttributeValue("DateOffset", DateOffset);
            result.SetAttributeValue("CanOverrideDefaultValue", CanOverrideDefaultValue);
            return result;
        }
    }
}
