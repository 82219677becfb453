/*
 * A tree of workflows read from and written to XML. Each node holds its attributes, optional
 * EpcSettings, WorkflowTei entries, child workflows and an optional ActionWorkflowTei. Children
 * are built by calling this constructor recursively, so the depth of the tree follows the nesting
 * of the XML. The children are looked up by element name, so the differing order of reading and
 * writing does not change what is read back.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Model;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class Workflow
    {
        public WorkflowType? Type { get; set; }
        public string Display { get; set; }
        public string Id { get; set; }
        public TagFormatType? TagFormat { get; set; }
        public string AtaSpecId { get; set; }
        public string EpcFilterOptions { get; set; }
        public EpcSettings EpcSettings { get; set; }
        public List<WorkflowTei> WorkflowTeis { get; set; }
        public List<Workflow> Children { get; set; }
        public ActionWorkflowTei ActionWorkflowTei { get; set; }

        public Workflow(XElement workflowElement = null)
        {
            // Both lists are created before Deserialize, which adds to them, and they stay empty
            // when the XML has no such children.
            WorkflowTeis = new List<WorkflowTei>();
            Children = new List<Workflow>();
            if (workflowElement != null)
            {
                Deserialize(workflowElement);
            }
        }

        private void Deserialize(XElement workflowElement)
        {
            workflowElement.CheckName("Workflow");
            if (workflowElement.Attribute("Type") != null)
            {
                // Type is parsed only when the attribute exists and otherwise stays null.
                Type = workflowElement.GetAttributeValue<WorkflowType>("Type");
            }

            Display = workflowElement.GetAttributeValueOrDefault<string>("Display");
            Id = workflowElement.GetAttributeValueOrDefault<string>("Id");

            // For Duplicate and Read workflows, TagFormat and AtaSpecId are not read and stay null
            // even if present. When Type is null, both comparisons are false, so they are read.
            if (!(Type == WorkflowType.Duplicate || Type == WorkflowType.Read))
            {
                if (workflowElement.Attribute("TagFormat") != null)
                {
                    TagFormat = workflowElement.GetAttributeValue<TagFormatType>("TagFormat");
                }
                AtaSpecId = workflowElement.GetAttributeValueOrDefault<string>("AtaSpecId");
            }

            EpcFilterOptions = workflowElement.GetAttributeValueOrDefault<string>("EpcFilterOptions");

            if (workflowElement.Element("EpcSettings") != null)
            {
                EpcSettings = new EpcSettings(workflowElement.Element("EpcSettings"));
            }
            // Elements matches exact names, so ActionWorkflowTei elements are not caught here;
            // they are read separately below.
            foreach (var workflowTeiElement in workflowElement.Elements("WorkflowTei"))
            {
                WorkflowTeis.Add(new WorkflowTei(workflowTeiElement));
            }
            // Each nested Workflow element becomes a child through the same constructor, which
            // repeats this method one level down.
            foreach (var childElement in workflowElement.Elements("Workflow"))
            {
                Children.Add(new Workflow(childElement));
            }
            // Only the first ActionWorkflowTei child is read.
            if (workflowElement.Element("ActionWorkflowTei") != null)
            {
                ActionWorkflowTei = new ActionWorkflowTei(workflowElement.Element("ActionWorkflowTei"));
            }
        }

        public XElement Serialize()
        {
            var result = new XElement("Workflow");
            // Null properties write no attribute. Serialize does not check Type, so a TagFormat
            // set in code on a Read workflow is still written.
            result.SetAttributeValue("Type", Type);
            result.SetAttributeValue("Display", Display);
            result.SetAttributeValue("Id", Id);
            result.SetAttributeValue("TagFormat", TagFormat);
            result.SetAttributeValue("AtaSpecId", AtaSpecId);
            result.SetAttributeValue("EpcFilterOptions", EpcFilterOptions);

            if (EpcSettings != null)
            {
                result.Add(EpcSettings.Serialize());
            }
            // Children are written before the WorkflowTei entries, which is the reverse of the
            // reading order; reading by element name makes this harmless.
            foreach (var child in Children)
            {
                result.Add(child.Serialize());
            }
            foreach (var workflowTei in WorkflowTeis)
            {
                result.Add(workflowTei.Serialize());
            }
            if (ActionWorkflowTei != null)
            {
                result.Add(ActionWorkflowTei.Serialize());
            }

            return result;
        }
    }
}
