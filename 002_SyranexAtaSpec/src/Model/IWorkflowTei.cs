/*
 * Read-only description of one workflow input field: its identity, display state, default value,
 * input kind, options, target record type and validation rules.
 */
using System.Collections.Generic;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Validation;

namespace Syranex.Ata.Spec.Model
{
    public interface IWorkflowTei
    {
        string Key { get; }
        string Name { get; }
        string Description { get; }

        IEnumerable<ITeiValidationRule> ValidationRules { get; }

        bool IsEnabled { get; }
        bool IsVisible { get; }
        string DefaultValue { get; }
        bool CanOverrideDefaultValue { get; }

        InputType InputType { get; }
        OptionCollection Options { get; }
        RecordType RecordType { get; }
        

        /// <summary>
        /// Validates a whole RecordEntry, whereas each ITeiValidationRule validates only a bare
        /// string.
        /// </summary>
        TeiValidationResult Validate(RecordEntry record);

        int DateOffset { get;  }
    }
}
