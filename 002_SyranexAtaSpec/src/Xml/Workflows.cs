/*
 * Reads and writes the Workflow entries held under a Workflows element, building one Workflow per
 * matching child and delegating the details of each entry to that class.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Extensions;

    public class Workflows : List<Workflow>
    {
        public Workflows(XElement workflowsElement = null)
        {
            if (workflowsElement != null)
            {
                Deserialize(workflowsElement);
            }
        }

        private void Deserialize(XElement workflowsElement)
        {
            workflowsElement.CheckName("Workflows");
            // Only Workflow children are read, in document order.
            foreach (XElement workflowElement in workflowsElement.Elements("Workflow"))
            {
                Add(new Workflow(workflowElement));
            }
        }

        public XElement Serialize()
        {
            // An empty list still yields an empty Workflows element.
            XElement workflowsElement = new XElement("Workflows");
            foreach (Workflow workflow in this)
            {
                workflowsElement.Add(workflow.Serialize());
            }
            return workflowsElement;
        }
    }
}
