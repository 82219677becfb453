/*
 * Presents a tag's table of contents as display rows and checks its stored CRC against the CRC the
 * read calculated. It also reports lock errors for the header and trailer, taken from the
 * user-bank lock test. When no lock result is given, the lock fields stay null, so HasLockError is
 * false and both Errors and LockErrors are empty. HasError joins the CRC check (content) and the
 * lock check (non-content).
 */
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Operations;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Syranex.Ata.Validator.Modals;
using Syranex.Ata.Validator.Properties;
using Syranex.Ata.Validator.Services;

namespace Syranex.Ata.Validator.TagViewer.Toc {

    public class TocViewModel {

        #region Fields

        private readonly TocData _toc;
        private readonly IInteractionService _interactionService;
        private readonly IValidatorSettings _settings;
        /// <summary>
        /// Header and trailer lock failures combined in one list; null when no lock result was
        /// given.
        /// </summary>
        private readonly List<VerifyUserBankLock.LockTestResult> _lockErrors;
        private readonly VerifyUserBankLockResult _lockResult;

        #endregion

        #region Ctor

        public TocViewModel(IInteractionService interactionService, IValidatorSettings settings, TocData toc, ushort calculatedCrc, VerifyUserBankLockResult lockResult) {
            _toc = toc;
            _interactionService = interactionService;
            _settings = settings;
            CalculatedCrc = calculatedCrc;

            // A null lockResult means user-bank locking was not tested; returning early leaves
            // _lockResult and _lockErrors null.
            if (lockResult == null) {
                return;
            }

            _lockResult = lockResult;
            IEnumerable<VerifyUserBankLock.LockTestResult> headerLockErrors = lockResult.GetErrors(toc.Header);
            IEnumerable<VerifyUserBankLock.LockTestResult> trailerLockErrors = lockResult.GetErrors(toc.Trailer);
            _lockErrors = headerLockErrors.Concat(trailerLockErrors).ToList();
        }

        #endregion

        #region Properties

        /// <summary>
        /// An iterator, so each enumeration builds new rows, and the CRC row's mismatch error is
        /// added afresh every time.
        /// </summary>
        public IEnumerable<TocItemViewModel> Entries {
            get {
                yield return new TocItemViewModel(_settings, "Version", _toc.Version.ToString(2));
                // Hex without padding; for example, a value of 3 shows as 0x3.
                yield return new TocItemViewModel(_settings, "ISO/EPC Industry Identifier", string.Format("0x{0:X}", _toc.Dsfid));
                yield return new TocItemViewModel(_settings, "Tag Format", _toc.TagFormat.ToFriendlyString());
                yield return new TocItemViewModel(_settings, "Size of Record Descriptors", _toc.RecordDescriptorSize.ToString());
                yield return new TocItemViewModel(_settings, "Size of ATA User Memory", _toc.AtaMemorySize.ToString());
                yield return new TocItemViewModel(_settings, "Size of ToC Header", _toc.HeaderSize.ToString());
                yield return new TocItemViewModel(_settings, "ATA Classification", _toc.AtaClassification.ToString());
                yield return new TocItemViewModel(_settings, "# of data records", _toc.RecordCount.ToString());
                yield return new TocItemViewModel(_settings, "Is Corrected Tag", _toc.IsCorrectedTag.ToString());
                yield return new TocItemViewModel(_settings, "Is Replacement Tag", _toc.IsReplacementTag.ToString());

                // Padded to four hex digits, for example 0x00AB; when no CRC was written, the row
                // shows text instead and never carries a mismatch error.
                string tocCrc = _toc.IsCrcWritten
                    ? string.Format("0x{0:X4}", _toc.Crc)
                    : "No CRC Written";
                var crcEntry = new TocItemViewModel(_settings, "CRC", tocCrc);
                if (HasCrcError) {
                    crcEntry.AddError(string.Format("CRC mismatch; Should be 0x{0:X4}.", CalculatedCrc));
                }

                yield return crcEntry;
            }
        }

        public ushort Crc => _toc.Crc;

        public ushort CalculatedCrc { get; }

        /// <summary>
        /// A mismatch counts only when IsCrcWritten is true; for example, stored 0x0000 against a
        /// calculated 0x1A2B is no error if no CRC was written.
        /// </summary>
        public bool HasCrcError => _toc.Crc != CalculatedCrc && _toc.IsCrcWritten;

        public bool HasLockError {
            get => _lockErrors != null && _lockErrors.Count > 0;
        }

        public bool HasError => HasContentError || HasNonContentError;

        public bool HasNonContentError {
            get => HasLockError;
        }

        public bool HasContentError {
            get => HasCrcError;
        }

        public IEnumerable<ErrorViewModel> Errors {
            get {
                // Header and trailer each add their own message, but both carry the full combined
                // header and trailer list for the details modal.
                if (_lockResult != null && _lockResult.GetErrors(_toc.Header).Any()) {
                    yield return new ErrorViewModel(_settings,
                                                    Resources.Toc_LockValidationError_HeaderIsNotLocked,
                                                    ShowLockErrorDetails,
                                                    _lockErrors);
                }

                if (_lockResult != null && _lockResult.GetErrors(_toc.Trailer).Any()) {
                    yield return new ErrorViewModel(_settings,
                                              Resources.Toc_LockValidationError_TrailerIsNotLocked,
                                              ShowLockErrorDetails,
                                              _lockErrors);
                }
            }
        }

        /// <summary>
        /// Receives the list attached to the error; anything that is not an IList of lock results
        /// is ignored, and _lockErrors is a List, so it passes.
        /// </summary>
        private void ShowLockErrorDetails(object parameter) {
            if (!(parameter is IList<VerifyUserBankLock.LockTestResult> lockErrors)) {
                return;
            }

            _interactionService.PushModal(new LockErrorDetailsViewModel(_interactionService, lockErrors));
        }

        /// <summary>
        /// Never null; empty when no lock result was given.
        /// </summary>
        public IEnumerable<VerifyUserBankLock.LockTestResult> LockErrors => _lockErrors?.AsEnumerable() ?? Enumerable.Empty<VerifyUserBankLock.LockTestResult>();
        #endregion
    }
}
