/*
 * Mutable XML form of a workflow TEI. Its nullable value properties let an unset setting be told
 * apart from false or zero, and Options holds a string rather than an OptionCollection.
 */
using System.Collections.Generic;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Model;

namespace Syranex.Ata.Spec.Xml
{
    public interface IWorkflowTei
    {
        string Key { get; set; }
        RecordType? RecordType { get; set; }
        string Name { get; set; }
        string Description { get; set; }

        List<ITeiValidationRule> ValidationRules { get; set; }

        bool? IsEnabled { get; set; }
        bool? IsVisible { get; set; }
        string DefaultValue { get; set; }
        bool? CanOverrideDefaultValue { get; set; }

        InputType? InputType { get; set; }

        string Options { get; set; }
        
        int? DateOffset { get; set; }
    }
}
