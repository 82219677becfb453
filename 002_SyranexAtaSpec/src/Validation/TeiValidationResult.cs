/*
 * Pairs a record entry with its errors, copying the entry's Tei and Value when built.
 */
using Syranex.Ata.Spec.Data;

namespace Syranex.Ata.Spec.Validation
{
    using System.Collections.Generic;

    public class TeiValidationResult
    {
        private readonly TeiValidation _errorContainer;

        public TeiValidationResult(RecordEntry recordEntry, IEnumerable<string> errors)
        {
            RecordEntry = recordEntry;
            // recordEntry must not be null, since its members are read here.
            Tei = recordEntry.Tei;
            Value = recordEntry.Value;
            // Null errors produce a result with no errors whose Errors is null.
            _errorContainer = new TeiValidation(errors);
        }

        public RecordEntry RecordEntry { get; }

        public string Tei { get; }

        public string Value { get; }

        public bool HasErrors => _errorContainer.HasErrors;

        public IEnumerable<string> Errors => _errorContainer.Errors;
    }
}
