/*
 * Read-only view of a loaded model: a configuration, string-keyed specs, tag profiles and option
 * collections, and an ordered list of workflows.
 */
using System.Collections.Generic;

namespace Syranex.Ata.Spec.Model
{
    public interface IAtaModel
    {
        ApplicationConfiguration ApplicationConfiguration { get; }

        IReadOnlyDictionary<string, AtaSpec> AtaSpecs { get; } 
        IReadOnlyDictionary<string, TagProfile> TagProfiles { get; }
        IReadOnlyList<Workflow> Workflows { get; }
        IReadOnlyDictionary<string, OptionCollection> OptionCollections { get; }
    }
}
