/*
 * Holds what becomes active when a parent Tei has a given value: extra Teis, extra record
 * validation rules, and RecordTeiRemove entries naming Teis to drop from records of one type.
 * Record.Validate reads Teis and ValidationRules, and both classes copy their inputs into private
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Validation;

namespace Syranex.Ata.Spec.Model
{
    public class SpecTeiCondition
    {
        private readonly IList<Tei> _teis;
        private readonly IList<IRecordValidationRule> _validationRules;
        private readonly IList<RecordTeiRemove> _recordTeiRemoves;

        public SpecTeiCondition(string value, IEnumerable<Tei> teis, IEnumerable<IRecordValidationRule> validationRules, IEnumerable<RecordTeiRemove> recordTeiRemoves)
        {
            Value = value;
            // The inputs are copied without null checks, so a null sequence makes ToList throw
            // ArgumentNullException.
            _teis = teis.ToList();
            _validationRules = validationRules.ToList();
            _recordTeiRemoves = recordTeiRemoves.ToList();
        }

        public string Value { get; }

        public IEnumerable<Tei> Teis => _teis.AsEnumerable();

        public IEnumerable<IRecordValidationRule> ValidationRules => _validationRules.AsEnumerable();

        public IEnumerable<RecordTeiRemove> RecordTeiRemoves => _recordTeiRemoves.AsEnumerable();
    }

    public class RecordTeiRemove
    {
        private readonly IList<string> _teisToRemove;

        public RecordTeiRemove(RecordType recordType, IEnumerable<string> teisToRemove)
        {
            RecordType = recordType;
            // Names are trimmed, so " X " and "X" name the same Tei. A null sequence throws before
            // anything is stored.
            _teisToRemove = teisToRemove?.Select(t => t.Trim()).ToList() ?? throw new System.ArgumentNullException(nameof(teisToRemove));
        }

        public RecordType RecordType { get; }

        public IEnumerable<string> TeisToRemove => _teisToRemove.AsEnumerable();
    }
}
