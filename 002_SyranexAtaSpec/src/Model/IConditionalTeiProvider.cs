/*
 * Exposes a sequence of workflow TEI conditions for implementers to supply.
 */
using System.Collections.Generic;

namespace Syranex.Ata.Spec.Model
{
    public interface IConditionalTeiProvider
    {
        IEnumerable<WorkflowTeiCondition> Conditions { get; }
    }

    
}
