/*
 * Settings for EPC fields. EpcSettings groups four EpcSetting subclasses, and each setting carries
 * enabled and visible flags, a default value, a Link to a TEI and record type, and its own list of
 * validation rules. Setters and AddValidationRule are internal, so only code in this assembly
 * fills them in.
 */
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Validation;

namespace Syranex.Ata.Spec.Model
{
    public class EpcSettings
    {
        public Filter Filter { get; internal set; }
        public ManagerNumber ManagerNumber { get; internal set; }
        public PartNumber PartNumber { get; internal set; }
        public SerialNumber SerialNumber { get; internal set; }
    }

    public abstract class EpcSetting
    {
        /// <summary>
        /// Each setting starts with an empty list, which only AddValidationRule adds to; readers
        /// see it through ValidationRules.
        /// </summary>
        readonly IList<ITeiValidationRule> _validationRules;

        protected EpcSetting()
        {
            _validationRules = new List<ITeiValidationRule>();
        }

        public IEnumerable<ITeiValidationRule> ValidationRules => _validationRules.AsEnumerable();
        public Link Link { get; internal set; }
        public bool IsEnabled { get; internal set; }
        public bool IsVisible { get; internal set; }
        public string DefaultValue { get; internal set; }
        internal void AddValidationRule(ITeiValidationRule rule) { _validationRules.Add(rule); }
    }

    public class Filter : EpcSetting { }
    public class ManagerNumber : EpcSetting { }
    public class PartNumber : EpcSetting { }
    public class SerialNumber : EpcSetting { }
    public class Link
    {
        public string Tei { get; internal set; }
        public RecordType RecordType { get; internal set; }
    }
}
