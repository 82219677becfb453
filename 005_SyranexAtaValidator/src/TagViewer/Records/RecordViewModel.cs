/*
 * Builds the display model for one tag record from the record, a caller-supplied calculated CRC,
 * the validation results and the tag format. The constructor keeps only the lock errors for this
 * record and its descriptor, and the failing tag validations that include this record. It then
 * builds one item per content entry, plus placeholder items for TEIs that validation flagged but
 * the content lacks. The error flags combine CRC mismatch, lock errors, tag validation errors and
 * item errors. RecordErrors turns these into error view models on demand, and lock errors carry a
 * callback that opens a details modal.
 */
using System;
using Syranex.Ata.Spec.Data;
using static Syranex.Ata.Spec.Operations.VerifyUserBankLock;
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Validation;
using Syranex.Ata.Validator.Modals;
using Syranex.Ata.Validator.Properties;
using Syranex.Ata.Validator.Services;
using Syranex.Ata.Validator.AtaValidatorSettings;

namespace Syranex.Ata.Validator.TagViewer.Records
{
    public class RecordViewModel
    {
        /// <summary>
        /// Built once in the constructor and never changed: content entries first, in content
        /// order, then the placeholders for missing TEIs.
        /// </summary>
        private readonly List<RecordItemViewModel> _teis;
        private readonly RecordData _record;
        private readonly IInteractionService _interactionService;
        private readonly IValidatorSettings _settings;
        /// <summary>
        /// Never null: an empty list stands in when no user bank locking validation was run, so the
        /// Count checks below are always safe.
        /// </summary>
        private readonly IList<LockTestResult> _recordLockErrors;
        private readonly IList<LockTestResult> _descriptorLockErrors;
        /// <summary>
        /// Only tag validations that have an error and list this record among their validated
        /// objects.
        /// </summary>
        private readonly IList<ITagValidation> _tagValidations;
        private readonly TagFormatType _tagFormat;

        public RecordViewModel(IInteractionService interactionService, IValidatorSettings settings, RecordData record, ushort calculatedCrc, ValidationResults validationResults, TagFormatType tagFormat)
        {
            _record = record;
            _interactionService = interactionService;
            _settings = settings;
            _tagFormat = tagFormat;
            CalculatedCrc = calculatedCrc;
            // If UserBankLockingValidation is null, the `?.` skips both GetErrors and ToList, so
            // `??` supplies the empty list.
            _descriptorLockErrors = validationResults.UserBankLockingValidation?.GetErrors(record.Descriptor)
                .ToList() ?? new List<LockTestResult>();
            _recordLockErrors = validationResults.UserBankLockingValidation?.GetErrors(record).ToList() ??
                                new List<LockTestResult>();
            _tagValidations = validationResults.SpecValidation.TagValidations
                .Where(tv => tv.HasError && tv.ValidatedObjects.Contains(record)).ToList();

            // Must run after _settings is assigned, because BuildRecordItem and
            // BuildMissingRecordItem pass _settings to every item they create.
            _teis = BuildRecordItems(record, validationResults.SpecValidation);
        }

        public ushort Crc => _record.Crc;

        /// <summary>
        /// Supplied by the caller and compared against the stored Crc in HasCrcError.
        /// </summary>
        public ushort CalculatedCrc { get; }

        public string DisplayText
        {
            get
            {
                // When _record is null, no case matches and the default branch returns null.
                switch (_record?.Type)
                {
                    case RecordType.CurrentData:
                        return "Current Data";
                    case RecordType.UserScratchpad:
                        return "User Scratchpad";
                    case RecordType.PartHistory:
                        return "Part History";
                    case RecordType.Birth:
                        // A Birth record is shown as "Utility" only on single-record utility tags;
                        // otherwise its enum name is shown.
                        return _tagFormat == TagFormatType.SingleRecordUtility ? "Utility" : _record?.Type.ToString();
                    default:
                        return _record?.Type.ToString();
                }
            }
        }

        public bool HasTimestamp => _record?.Timestamp != null;

        /// <summary>
        /// Converted to local time for display; null when either the record or its timestamp is
        /// null.
        /// </summary>
        public DateTime? Timestamp => _record?.Timestamp?.ToLocalTime();

        public IEnumerable<RecordItemViewModel> Teis => _teis.AsEnumerable();

        public bool HasError => HasNonContentError || HasContentError;

        public bool HasContentError => _teis.Any(e => e.HasError);

        /// <summary>
        /// For example, a stored 0x1A2B against a calculated 0x1A2C gives true.
        /// </summary>
        public bool HasCrcError => _record.Crc != CalculatedCrc;

        public bool HasNonContentError => HasCrcError || HasLockError || HasValidationError;

        public bool HasValidationError => _tagValidations.Any();

        public bool HasLockError => HasRecordLockError || HasDescriptorLockError;

        public bool HasRecordLockError => _recordLockErrors.Count > 0;

        public bool HasDescriptorLockError => _descriptorLockErrors.Count > 0;

        public IEnumerable<LockTestResult> DescriptorLockErrors => _descriptorLockErrors.AsEnumerable();

        public IEnumerable<LockTestResult> RecordLockErrors => _recordLockErrors.AsEnumerable();

        public IEnumerable<ErrorViewModel> RecordErrors
        {
            get
            {
                if (HasCrcError)
                {
                    // Both values are formatted as four uppercase hex digits, calculated first and
                    // stored second, so 255 becomes "00FF". No details action is attached.
                    yield return new ErrorViewModel(_settings, string.Format(Resources.Record_RecordValidationError_CrcMismatch, CalculatedCrc.ToString("X4"), Crc.ToString("X4")), null, null);
                }

                if (HasDescriptorLockError)
                {
                    // Hands ShowLockErrorDetails and the descriptor lock errors to the error view
                    // model, so that the list can be opened in the details modal.
                    yield return new ErrorViewModel(_settings, Resources.Record_LockValidationError_DescriptorIsNotLocked, ShowLockErrorDetails, _descriptorLockErrors);
                }

                // The same record lock errors give a different message depending on IsRewritable.
                // Exactly one of this branch and the next fires whenever HasRecordLockError is
                // true.
                if (_record.IsRewritable && HasRecordLockError)
                {
                    yield return new ErrorViewModel(_settings, Resources.Record_LockValidationError_RewritableRecordIsLocked, ShowLockErrorDetails, _recordLockErrors);
                }

                if (!_record.IsRewritable && HasRecordLockError)
                {
                    yield return new ErrorViewModel(_settings, Resources.Record_LockValidationError_PermanentRecordIsNotLocked, ShowLockErrorDetails, _recordLockErrors);
                }

                // Adds one error for each message that each failing tag validation reports for
                // this record.
                foreach (var errorMessage in _tagValidations.SelectMany(tv => tv.GetErrors(_record)))
                {
                    yield return new ErrorViewModel(_settings, errorMessage, null, null);
                }
            }
        }

        /// <summary>
        /// Ignores any parameter that is not an IList&lt;LockTestResult&gt;, including null.
        /// Otherwise it pushes a modal that lists those lock errors.
        /// </summary>
        private void ShowLockErrorDetails(object parameter)
        {
            if (!(parameter is IList<LockTestResult> lockErrors))
            {
                return;
            }

            _interactionService.PushModal(new LockErrorDetailsViewModel(_interactionService, lockErrors));
        }

        /// <summary>
        /// If no record validation result refers to this record, only the content items are
        /// returned, and the tag-level lookup for missing entries is skipped as well.
        /// </summary>
        private List<RecordItemViewModel> BuildRecordItems(RecordData recordData, TagValidationResult validationResult)
        {
            var result = recordData.Content.Select(entry => BuildRecordItem(recordData, entry, validationResult)).ToList();

            var recordValidationResult = validationResult.RecordValidationResults.FirstOrDefault(validation => validation.Record == recordData);
            if (recordValidationResult == null)
            {
                return result;
            }

            // A deferred query: it keeps the error TEIs whose Tei matches no built item's Label.
            // It runs at the ToList below, before any placeholders are added. It is merged with
            // the tag-level empty-valued entries, de-duplicated, and each result becomes an
            // empty-valued placeholder.
            var missingEntriesTestResults = recordValidationResult.TeisWithErrors
                .Where(key => result.All(t => t.Label != key.Tei));

            // This collection of errors will include three types of errors:
            //  1) TEIs missing from the record that failed tag validation requirements
            //  2) TEI's with some value present that failed tag validation requirements
            //  3) TEIs with no value present that did not fail tag validation requirements
            //  Only the first two can be known by evaluating the record itself, so the last result needs to be looked up on the tag level
            var missingTagEntriesTestResults = validationResult.TagValidations
                .Where(tv => tv.HasError && tv.PrimarySource == recordData)
                .SelectMany(tv => tv.ValidatedObjects.OfType<RecordEntry>().Where(e => e.Value == string.Empty && result.All(t => t.Label != e.Tei)), (tv, e) => e)
                .Concat(missingEntriesTestResults)
                .Distinct()
                .Select(key=> BuildMissingRecordItem(recordData, new RecordEntry(key.Tei, string.Empty), validationResult))
                .ToList();

            // Placeholders are appended after the content items, so they always appear last.
            if (missingTagEntriesTestResults.Count > 0)
            {
                result.AddRange(missingTagEntriesTestResults);
            }

            return result;
        }

        /// <summary>
        /// Takes the first record validation result for this record whose constraint or TEI errors
        /// refer to this exact entry. This is null when there is none. It then adds the errors for
        /// the entry from failing tag validations whose primary source is this record.
        /// </summary>
        private RecordItemViewModel BuildRecordItem(RecordData recordData, RecordEntry entry, TagValidationResult validationResult)
        {
            var recordEntryErrors = validationResult.RecordValidationResults
                .FirstOrDefault(validation => validation.Record == recordData && (validation.ConstraintErrors.Any(e=> e.RecordEntryErrorsList.Any(r=>r.RecordEntry == entry)) || validation.TeiErrors.Any(e=> e.RecordEntry == entry)));

            // Deferred: the SelectMany is passed to the item unevaluated.
            var tagEntryErrors = validationResult.TagValidations
                .Where(tv => tv.HasError && tv.PrimarySource == recordData)
                .SelectMany(tv => tv.GetErrors(entry));

            return new RecordItemViewModel(_settings, entry, tagEntryErrors, recordEntryErrors);
        }

        /// <summary>
        /// Matches on Tei rather than on the entry itself. The entry passed in is built in
        /// BuildRecordItems with an empty value and is not one taken from the record's content.
        /// </summary>
        private RecordItemViewModel BuildMissingRecordItem(RecordData recordData, RecordEntry entry, TagValidationResult validation)
        {
            var recordEntryErrors = validation.RecordValidationResults
                .FirstOrDefault(v => v.Record == recordData && (v.ConstraintErrors.Any(e=> e.RecordEntryErrorsList.Any(r=>r.RecordEntry.Tei == entry.Tei)) || v.TeiErrors.Any(e => e.Tei == entry.Tei)));

            var tagEntryErrors = validation.TagValidations
                .Where(tv => tv.HasError && tv.PrimarySource == recordData)
                .SelectMany(tv => tv.GetErrors(entry));

            return new RecordItemViewModel(_settings, entry, tagEntryErrors, recordEntryErrors);
        }
    }
}
