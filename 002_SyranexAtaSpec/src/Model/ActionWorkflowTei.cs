/*
 * Workflow TEI that wraps a spec Tei and also holds a list of conditions, copied once from the
 * given sequence when the object is built.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Ata.Spec.Model
{
    public class ActionWorkflowTei : WorkflowTei, IConditionalTeiProvider
    {
        readonly List<WorkflowTeiCondition> _conditions;

        public ActionWorkflowTei(Tei parent, IEnumerable<WorkflowTeiCondition> conditions) : base(parent)
        {
            _conditions = conditions.ToList();
        }

        public IEnumerable<WorkflowTeiCondition> Conditions => _conditions.AsEnumerable();
    }
}
