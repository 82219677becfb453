/*
 * Spec definition of a TEI, identified by a non-blank key, with a name, a description, validation
 * rules and conditions. Validate runs each rule against one entry's value and collects only the
 * errors, in rule order. Clone builds a new Tei whose rules are cloned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Validation;

namespace Syranex.Ata.Spec.Model
{
    public class Tei
    {
        readonly List<SpecTeiCondition> _conditions;
        readonly List<ITeiValidationRule> _validationRules;

        public Tei(string key, IEnumerable<ITeiValidationRule> validationRules) : this(key)
        {
            AddValidationRules(validationRules);
        }

        public Tei(string key)
        {
            // A null, empty or whitespace key is rejected with ArgumentNullException.
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException(nameof(key));
            Key = key;
            _validationRules = new List<ITeiValidationRule>();
            _conditions = new List<SpecTeiCondition>();
        }

        public string Key { get; }
        public string Name { get; set; }
        public string Description { get; set; }
        public IEnumerable<SpecTeiCondition> Conditions => _conditions?.AsEnumerable() ?? Enumerable.Empty<SpecTeiCondition>();
        public IEnumerable<ITeiValidationRule> ValidationRules => _validationRules.AsEnumerable();

        public void AddValidationRules(IEnumerable<ITeiValidationRule> validationRules)
        {
            if (validationRules == null) throw new ArgumentNullException(nameof(validationRules));
            _validationRules.AddRange(validationRules);
        }

        public void AddConditionalTeis(IEnumerable<SpecTeiCondition> conditions)
        {
            if (conditions == null) throw new ArgumentNullException(nameof(conditions));
            _conditions.AddRange(conditions);
        }

        public TeiValidationResult Validate(RecordEntry record)
        {
            // An entry for a different key is a caller error and throws instead of returning a
            // result.
            if (!record.Tei.Equals(Key)) throw new Exception("Record TEI does not match TEI key");
            var results =
                ValidationRules
                    .Select(rule => rule.Validate(record.Value))
                    .Where(result => result.HasErrors)
                    .SelectMany(result => result.Errors);
            return new TeiValidationResult(record, results);
        }

        /// <summary>
        /// The copy has cloned rules and the same name and description. It has no conditions,
        /// because only the rules are passed to the new instance.
        /// </summary>
        public Tei Clone()
        {
            var rules = ValidationRules.Select(rule => rule.Clone());
            return new Tei(Key, rules) { Name = Name, Description = Description };
        }
    }
}
