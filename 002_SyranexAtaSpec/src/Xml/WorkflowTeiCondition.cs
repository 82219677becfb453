/*
 * One condition of an ActionWorkflowTei: a Value, a Description and the workflow TEIs that belong
 * to it, read from and written to a Condition element. Deserialize builds each child WorkflowTei
 * from its element. Serialize writes the attributes and then each TEI's own serialized form.
 */
using Syranex.Ata.Spec.Extensions;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class WorkflowTeiCondition
    {
        /// <summary>
        /// A public field rather than a property; the constructor creates it before Deserialize
        /// adds to it.
        /// </summary>
        public List<WorkflowTei> Teis;
        public string Value { get; set; }
        public string Description { get; set; }

        public WorkflowTeiCondition(XElement workflowTeiConditionElement = null)
        {
            Teis = new List<WorkflowTei>();
            if (workflowTeiConditionElement != null)
            {
                Deserialize(workflowTeiConditionElement);
            }
        }

        private void Deserialize(XElement workflowTeiConditionElement)
        {
            workflowTeiConditionElement.CheckName("Condition");
            Value = workflowTeiConditionElement.GetAttributeValueOrDefault<string>("Value");
            Description = workflowTeiConditionElement.GetAttributeValueOrDefault<string>("Description");
            // Only children named exactly WorkflowTei are read, in document order.
            foreach (var workflowTeiElement in workflowTeiConditionElement.Elements("WorkflowTei"))
            {
                Teis.Add(new WorkflowTei(workflowTeiElement));
            }
        }

        public XElement Serialize()
        {
            var result = new XElement("Condition");
            result.SetAttributeValue("Value", Value);
            result.SetAttributeValue("Description", Description);
            foreach (var workflowTei in Teis)
            {
                // Serialize is virtual, so each TEI writes the element name and children of its
                // runtime type.
                result.Add(workflowTei.Serialize());
            }
            return result;
        }
    }
}
