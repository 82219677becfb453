/*
 * Gathers one record's failures from two sources: record-level RecordValidation objects and
 * per-TEI TeiValidationResult objects. Only failing items are stored, because the constructor
 * filters on HasErrors and AddTeiResult skips clean results. TeisWithErrors and both GetErrors
 * overloads merge the two sources, with constraint errors first.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Xml;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Ata.Spec.Validation
{
    public class RecordValidationResult
    {
        private readonly ICollection<RecordValidation> _constraintResults;
        public List<TeiValidationResult> TeiErrors { get; } = new List<TeiValidationResult>();

        public IEnumerable<RecordValidation> ConstraintErrors => _constraintResults.AsEnumerable();

        public RecordValidationResult(RecordData record, IEnumerable<RecordValidation> results)
        {
            Record = record;
            // Keeps only validations that have errors. A null results argument gives an empty
            // list, so later members never need to check for null.
            _constraintResults = results?.Where(r => r.HasErrors)?.ToList() ?? new List<RecordValidation>();
        }

        /// <summary>
        /// A record-wide error, held by one entry with an empty TEI.
        /// </summary>
        public RecordValidationResult(RecordData record, string error)
            : this(record, new[] { new RecordValidation(record, new[] { new RecordEntry(string.Empty, string.Empty) }, error) })
        {
        }

        public RecordData Record { get; }
        public RecordType RecordType => Record?.Type ?? RecordType.Unknown;

        public bool HasErrors => _constraintResults.Count + TeiErrors.Count > 0;

        /// <summary>
        /// Distinct relies on RecordEntry's own equality. A record-wide error shows up here as the
        /// single entry with an empty TEI.
        /// </summary>
        public IEnumerable<RecordEntry> TeisWithErrors =>
            _constraintResults.SelectMany(r => r.RecordEntryErrorsList)
                .Select(r => r.RecordEntry)
                .Concat(TeiErrors.Select(e => e.RecordEntry))
                .Distinct();

        /// <summary>
        /// Constraint errors are matched to the entry with == on RecordEntry, while TEI errors are
        /// matched by comparing the Tei strings.
        /// </summary>
        public IEnumerable<string> GetErrors(RecordEntry tei)
        {
            var constraintErrors = _constraintResults
                .SelectMany(r => r.RecordEntryErrorsList)
                .Where(r => r.RecordEntry == tei)
                .SelectMany(r => r.Errors);
            var teisResults = TeiErrors.Where(e => e.Tei == tei.Tei).SelectMany(e => e.Errors);
            return constraintErrors.Concat(teisResults);
        }

        /// <summary>
        /// Distinct covers only the constraint errors. For example, if two entries both carry
        /// "Required", it is listed once, but TEI errors are appended unchanged and may repeat.
        /// </summary>
        public IEnumerable<string> GetErrors() =>
            _constraintResults.SelectMany(e => e.RecordEntryErrorsList).SelectMany(r => r.Errors).Distinct()
                .Concat(TeiErrors.SelectMany(e => e.Errors));

        /// <summary>
        /// Skipping clean results keeps HasErrors and TeisWithErrors limited to TEIs that actually
        /// failed.
        /// </summary>
        public void AddTeiResult(TeiValidationResult result)
        {
            if (!result.HasErrors)
            {
                return;
            }
            TeiErrors.Add(result);
        }
    }
}
