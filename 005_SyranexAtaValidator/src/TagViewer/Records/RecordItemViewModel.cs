/*
 * Wraps one record entry with its label, its value and the validation errors that apply to it,
 * which are turned into error view models once at construction. The errors come from three
 * sources: tag-level messages passed in, constraint errors, and text element errors from a record
 * validation result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Validation;
using Syranex.Ata.Validator.AtaValidatorSettings;

namespace Syranex.Ata.Validator.TagViewer.Records
{
    public class RecordItemViewModel
    {
        private readonly List<ErrorViewModel> _errors;

        public RecordItemViewModel(IValidatorSettings settings, RecordEntry entry, IEnumerable<string> tagValidationErrors, RecordValidationResult recordValidation)
        {
            Label = entry.Tei;
            Value = entry.Value;
            RecordEntry = entry;

            // ToList runs the lazily built error sequence once, so Errors and HasError read a
            // fixed list afterwards.
            _errors = AggregateErrors(entry, tagValidationErrors, recordValidation)
                .Select(err => new ErrorViewModel(settings, err)).ToList();
        }

        public RecordEntry RecordEntry { get; }
        public string Label { get; }
        public string Value { get; }
        public IEnumerable<ErrorViewModel> Errors => _errors.AsEnumerable();
        public bool HasError => _errors.Any();

        private static IEnumerable<string> AggregateErrors(RecordEntry entry, IEnumerable<string> tagValidationErrors, RecordValidationResult validationResult)
        {
            // Starts from the tag errors as given, and when there is no validation result these
            // are returned alone.
            var errors = tagValidationErrors;

            // Check constraint errors
            if (validationResult != null)
            {
                // Define a function to compare RecordEntry objects based on reference if reference is available
                Func<RecordEntry, RecordEntry, bool> recordEntryComparer =
                    validationResult.ConstraintErrors
                        .SelectMany(e => e.RecordEntryErrorsList)
                        .Select(e => e.RecordEntry)
                        .Concat(validationResult.TeiErrors.Select(e => e.RecordEntry))
                        .Any(r => r == entry)
                        ? (a, b) => object.ReferenceEquals(a, b)
                        : (a, b) => a.Tei == b.Tei;

                // For example, with two HAZ entries: if this entry object itself appears in any
                // error, only errors on that object are taken. Otherwise errors on either HAZ
                // entry attach to both entries, because matching falls back to equal Tei.
                var constraintErrors = validationResult.ConstraintErrors
                        .SelectMany(x => x.RecordEntryErrorsList
                                .Where(y => recordEntryComparer(y.RecordEntry, entry))
                                .SelectMany(z => z.Errors));

                // Tag Errors
                var teiErrors =
                    validationResult.TeiErrors
                        .Where(err => recordEntryComparer(err.RecordEntry, entry))
                        .SelectMany(err => err.Errors).Distinct();

                // Tei errors are deduplicated but constraint errors are not, so one constraint
                // message can appear more than once.
                errors = errors.Concat(constraintErrors).Concat(teiErrors);
            }

            return errors;
        }
    }
}
