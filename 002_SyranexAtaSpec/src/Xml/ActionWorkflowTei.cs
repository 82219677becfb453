/*
 * A workflow TEI that also carries conditions, each holding its own nested TEIs. The base
 * constructor reads the shared attributes and checks the element name against the runtime type,
 * which is ActionWorkflowTei here. This constructor then reads the Condition children. Serialize
 * writes the base attributes and then the conditions.
 */
using Syranex.Ata.Spec.Extensions;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class ActionWorkflowTei : WorkflowTei
    {
        public List<WorkflowTeiCondition> Conditions { get; set; }


        public ActionWorkflowTei(XElement workflowTeiElement = null) : base(workflowTeiElement)
        {
            // The list is set before Deserialize because Deserialize adds to it.
            Conditions = new List<WorkflowTeiCondition>();
            if (workflowTeiElement != null)
            {
                Deserialize(workflowTeiElement);
            }
        }

        private void Deserialize(XElement workflowTeiElement)
        {
            workflowTeiElement.CheckName("ActionWorkflowTei");
            foreach (var condition in workflowTeiElement.Elements("Condition"))
            {
                Conditions.Add(new WorkflowTeiCondition(condition));
            }
        }

        public override XElement Serialize()
        {
            // SerializeHelper names the element after the runtime type, so it comes out as
            // ActionWorkflowTei, which is the name Deserialize checks.
            XElement root = SerializeHelper();
            foreach (var condition in Conditions)
            {
                root.Add(condition.Serialize());
            }
            return root;
        }
    }
}
