/*
 * Bundles the application configuration, tag profiles, specs, workflows and predefined option
 * collections into one model exposed through IAtaModel. Every property is read-only and set once
 * in the constructor, which checks the arguments before storing them.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Ata.Spec.Model
{
    public class AtaModel : IAtaModel
    {
        public AtaModel(
            ApplicationConfiguration applicationConfiguration,
            IReadOnlyDictionary<string, TagProfile> profiles,
            IReadOnlyDictionary<string, AtaSpec> specs,
            IEnumerable<Workflow> workflows,
            IReadOnlyDictionary<string, OptionCollection> predefinedOptions)
        {
            // A null configuration is replaced with one built from three nulls, so
            // ApplicationConfiguration is never null.
            ApplicationConfiguration = applicationConfiguration ?? new ApplicationConfiguration(null, null, null);
            if(workflows == null)
            {
                throw new System.ArgumentNullException(nameof(workflows));
            }

            TagProfiles = profiles ?? throw new System.ArgumentNullException(nameof(profiles));
            AtaSpecs = specs ?? throw new System.ArgumentNullException(nameof(specs));
            // Workflows are copied into a new list, so later changes to the caller's sequence are
            // not seen, while the dictionaries are kept by reference.
            Workflows = new System.Collections.ObjectModel.ReadOnlyCollection<Workflow>(workflows.ToList());
            // predefinedOptions has no null check, so OptionCollections may be null.
            OptionCollections = predefinedOptions;
        }

        public ApplicationConfiguration ApplicationConfiguration { get; }

        public IReadOnlyDictionary<string, AtaSpec> AtaSpecs { get; }

        public IReadOnlyDictionary<string, TagProfile> TagProfiles { get; }

        public IReadOnlyList<Workflow> Workflows { get; }

        public IReadOnlyDictionary<string, OptionCollection> OptionCollections { get; }
    }
}
