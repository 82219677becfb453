/*
 * Drives the view of one RFID tag identified by its EPC and TID data. The read command opens a
 * progress modal and reads the tag's ATA data on a worker task. It then validates that data
 * against the selected ATA spec and the bank-lock checks, and publishes the outcome as TagData.
 * Verify and Reject write the tag data and a flattened error list to the ATA log; they are enabled
 * only after a successful read and until one of them is used. TagData and _validationResults are
 * set together after validation, and both the error list and the commands read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Syranex.Ata.Spec.Logging;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Operations;
using Syranex.Ata.Spec.Validation;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Syranex.Ata.Validator.BarcodeVerification;
using Syranex.Ata.Validator.Modals;
using Syranex.Ata.Validator.Read;
using Syranex.Ata.Validator.Services;
using Syranex.Ata.Validator.TagViewer.Epc;
using Syranex.Ata.Validator.TagViewer.Records;
using NLog;
using Prism.Commands;
using Prism.Mvvm;

namespace Syranex.Ata.Validator.TagViewer {
    public class RfidTagViewModel : BindableBase {
        #region Fields

        private readonly AtaLog _ataLog;

        private readonly AtaModel _ataModel;

        private readonly IInteractionService _interactionService;

        private readonly ReaderService _readerService;

        /// <summary>
        /// Spec whose Id matches the settings key at construction; null when none matches, in which
        /// case CanRead reports false.
        /// </summary>
        private readonly AtaSpec _selectedAtaSpec;

        private readonly IValidatorSettings _settings;

        /// <summary>
        /// Set by Verify or Reject and cleared after a successful read; together with IsRead it
        /// gates both decision commands.
        /// </summary>
        private bool _isVerified;

        private TagDataViewModel _tagData;

        private string _verificationMessage;

        /// <summary>
        /// Results of the last successful validation; null until then, and GetErrors yields nothing
        /// while it is null.
        /// </summary>
        private ValidationResults _validationResults;

        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion

        #region Ctor

        public RfidTagViewModel(
            Spec.Data.EpcTidData epcTidData,
            ReaderService readerService,
            IValidatorSettings settings,
            IAtaConfigService configService,
            AtaLog ataLog,
            IInteractionService interactionService) {
            _readerService = readerService;
            _settings = settings;
            _ataLog = ataLog;
            _interactionService = interactionService;
            _ataModel = configService.AtaModel;
            _selectedAtaSpec = configService.AtaModel.AtaSpecs.Values.FirstOrDefault(x => x.Id == _settings.SelectedAtaSpecKey);
            Epc = new EpcViewModel(settings, epcTidData, _selectedAtaSpec);
            _isVerified = false;
            // The initial text matches the Verify message; OnVerifyExecuted and OnRejectExecuted
            // overwrite it with their own wording.
            _verificationMessage = "Verified: ATA Tag data written to log file.";

            // Prism's ObservesProperty re-evaluates can-execute when the named property raises a
            // change notification. The barcode test follows IsRead, and Verify and Reject follow
            // both IsRead and IsVerified.
            ReadCommand = new DelegateCommand(OnReadExecuted, CanRead);
            TestBarcodeCommand = new DelegateCommand(OnTestBarcodeExecuted, CanTestBarcode).ObservesProperty(() => IsRead);
            VerifyCommand = new DelegateCommand(OnVerifyExecuted, CanVerifyExecute).ObservesProperty(() => IsRead).ObservesProperty(() => IsVerified);
            RejectCommand = new DelegateCommand(OnRejectExecuted, CanVerifyExecute).ObservesProperty(() => IsRead).ObservesProperty(() => IsVerified);
        }

        #endregion

        #region Properties

        public DelegateCommand ReadCommand { get; }

        public DelegateCommand TestBarcodeCommand { get; }

        public DelegateCommand VerifyCommand { get; }

        public DelegateCommand RejectCommand { get; }

        public bool IsAtaTag => Epc.IsAtaCompliant;

        public EpcViewModel Epc { get; }

        public bool IsRead => TagData != null;

        public bool IsEpcLengthValid => Epc.Hex.Length >= 64;

        public TagDataViewModel TagData {
            get => _tagData;
            private set {
                // SetProperty returns false for an unchanged value, so the dependent notifications
                // fire only on a real change; IsRead and HasValidationError are computed from
                // TagData and have no setters of their own.
                if (!SetProperty(ref _tagData, value)) {
                    return;
                }

                RaisePropertyChanged(nameof(IsRead));
                RaisePropertyChanged(nameof(HasValidationError));
            }
        }

        /// <summary>
        /// Before a read TagData is null, and the null-conditional makes its part false, so only
        /// EPC errors count.
        /// </summary>
        public bool HasValidationError => Epc.HasError || TagData?.HasAnyError == true;

        public bool IsVerified {
            get => _isVerified;
            set => SetProperty(ref _isVerified, value);
        }

        public bool IsUserBankLockingValidated => _settings.ValidateUserBankLocking;

        public string VerificationMessage {
            get => _verificationMessage;
            set => SetProperty(ref _verificationMessage, value);
        }

        #endregion

        #region Private Members

        #region UI Commands

        /// <summary>
        /// Reading needs an ATA-compliant EPC and a selected spec, because TryValidateTag calls the
        /// spec directly.
        /// </summary>
        private bool CanRead()
            => Epc.IsAtaCompliant && _selectedAtaSpec != null;

        private void OnTestBarcodeExecuted() {
            var barcodeModalVM = new BarcodeVerificationModalViewModel(_interactionService, _settings, _readerService.Scanner, Epc, TagData,
                _ataModel.ApplicationConfiguration);
            _interactionService.PushModal(barcodeModalVM);
        }

        private bool CanTestBarcode()
            => IsRead;

        /// <summary>
        /// Setting IsVerified first disables both decision commands through their observed
        /// property. The log entry holds the tag data, the collected errors, a true flag where
        /// Reject passes false, the user-bank locking setting, the machine name, the inventory
        /// power and the test distance.
        /// </summary>
        private void OnVerifyExecuted() {
            IsVerified = true;
            _ataLog.Write(new ValidateTagAtaLoggingAction(TagData.Data, GetErrors(), true,
                _settings.ValidateUserBankLocking,
                Environment.MachineName, _settings.CurrentInventoryPower.ToString(), _settings.ScanningTestingDistance));
            VerificationMessage = "Verified: ATA Tag data written to log file.";
        }

        /// <summary>
        /// Same log entry as Verify but with the flag set to false; a rejection still counts as the
        /// decision, so IsVerified becomes true here as well.
        /// </summary>
        private void OnRejectExecuted() {
            IsVerified = true;
            _ataLog.Write(new ValidateTagAtaLoggingAction(TagData.Data, GetErrors(), false, _settings.ValidateUserBankLocking,
                Environment.MachineName, _settings.CurrentInventoryPower.ToString(), _settings.ScanningTestingDistance));
            VerificationMessage = "Rejected: ATA Tag data written to log file.";
        }

        /// <summary>
        /// Shared by Verify and Reject, so one decision can be made per successful read.
        /// </summary>
        private bool CanVerifyExecute()
            => IsRead && !IsVerified;

        #endregion

        /// <summary>
        /// Lazily yields messages in a fixed order: spec errors per TEI, EPC errors, reserve
        /// errors, TID lock, the unverified user-bank warning, ToC lock errors, record lock errors,
        /// then ToC and record CRC mismatches. TagData is read without a null check; TryValidateTag
        /// sets it before _validationResults, so it is present whenever the early exit is passed.
        /// </summary>
        private IEnumerable<string> GetErrors() {
            if (_validationResults == null) {
                yield break;
            }

            foreach (RecordValidationResult recordValidation in _validationResults.SpecValidation.RecordValidationResults) {
                foreach (Spec.Data.RecordEntry tei in recordValidation.TeisWithErrors) {
                    // Each message is the TEI, a space and the error text; for example, TEI "PNR"
                    // with error "missing" gives "PNR missing".
                    foreach (string message in recordValidation.GetErrors(tei).Select(error => string.Format("{0} {1}", tei.Tei, error))) {
                        yield return message;
                    }
                }
            }

            foreach (string message in Epc.Errors.Select(e => e.Message)) {
                yield return message;
            }

            foreach (string message in TagData.Reserve.Errors.Select(e => e.Message)) {
                yield return message;
            }

            if (TagData.Tid.HasLockError) {
                yield return "Tid Bank is not locked";
            }

            // Once validation results exist, this warning is always added when user-bank locking
            // is not checked, so the list is not empty in that mode even for a tag without faults.
            if (!_settings.ValidateUserBankLocking) {
                yield return "Locking of the User Bank has not been verified!";
            }

            // Add Toc errors
            if (TagData.TableOfContents.HasLockError) {
                // The ToC error list holds only lock messages, so it is gated on HasLockError; the
                // ToC CRC mismatch is reported separately below.
                foreach (ErrorViewModel e in TagData.TableOfContents.Errors) {
                    yield return e.Message;
                }
            }

            // Add Record(s) errors
            foreach (RecordViewModel r in TagData.Records.Where(r => r.HasLockError)) {
                foreach (ErrorViewModel e in r.RecordErrors) {
                    yield return e.Message;
                }
            }

            if (TagData.TableOfContents.HasCrcError) {
                yield return "Table of Contents CRC does not match calculated CRC";
            }

            // Add record crc errors
            foreach (RecordViewModel r in TagData.Records.Where(x => x.HasCrcError)) {
                yield return r.DisplayText + " Record CRC does not match calculated CRC";
            }
        }

        /// <summary>
        /// async void so it can serve as the command handler. Reading and validation run on a
        /// thread-pool task so the UI keeps responding while the progress modal, with its own
        /// cancellation source, is shown. The modal is popped once the task completes normally,
        /// which includes the failure paths and cancellations caught inside it.
        /// </summary>
        private async void OnReadExecuted() {
            var cts = new CancellationTokenSource();
            var progressVm = new ValidationProgressViewModel(cts);
            _interactionService.PushModal(progressVm);

            // Use this to prevent the UI from locking up while we read.
            await Task.Run(() => {
                try {
                    // Cancellation passes through TryReadTag and TryValidateTag to the catch
                    // below; any other read failure arrives here as null.
                    ReadAtaTagResult result = TryReadTag(progressVm, cts.Token);
                    if (result == null) {
                        MessageBox.Show("Error reading the tag. Please try again");
                        return;
                    }

                    progressVm.StatusMessage = "Validating tag data.";
                    if (!TryValidateTag(progressVm, result, cts.Token)) {
                        MessageBox.Show("Unable to validate the tag.", "Error Message");
                        return;
                    }

                    // Clearing IsVerified re-enables Verify/Reject for the new read, since a tag may be
                    // re-read after a decision; a failed re-read leaves the earlier decision standing.
                    IsVerified = false;
                }
                catch (OperationCanceledException) {
                    // A canceled read ends with only a log entry; TagData and IsVerified keep
                    // their earlier values.
                    Logger.Info("Read/Validate tag task was canceled.");
                }
            }, cts.Token).ConfigureAwait(false);

            _interactionService.PopModal();
        }

        /// <summary>
        /// Builds a reader over the configured tag profiles and forwards each feedback message to
        /// the progress modal's status text.
        /// </summary>
        private ReadAtaTagResult ReadTag(ValidationProgressViewModel progress, CancellationToken cancellationToken) {
            var reader = new ReadAtaTag(_readerService, _ataModel.TagProfiles.Values);
            return reader.Invoke(Epc.EpcTidData, Epc.AtaEpc,
                feedback => { progress.StatusMessage = feedback.Message; },
                cancellationToken, true);
        }

        /// <summary>
        /// Rethrows cancellation so the caller can tell it apart from a failed read; any other
        /// failure is logged and returned as null.
        /// </summary>
        private ReadAtaTagResult TryReadTag(ValidationProgressViewModel progress, CancellationToken cancellationToken) {
            try {
                return ReadTag(progress, cancellationToken);
            }
            catch (OperationCanceledException) {
                throw;
            }
            catch (Exception ex) {
                Logger.Error(ex, "An error occurred while reading the tag.");
                return null;
            }
        }

        /// <summary>
        /// Combines the spec check, the optional user-bank lock test and the TID, EPC and reserve
        /// bank lock reads into one ValidationResults. On success it publishes them through TagData
        /// and _validationResults. Any failure other than cancellation is logged and returns false,
        /// leaving the earlier TagData and results in place.
        /// </summary>
        private bool TryValidateTag(ValidationProgressViewModel progress, ReadAtaTagResult result, CancellationToken cancellationToken) {
            try {
                var validationResults = new ValidationResults();
                validationResults.SpecValidation = _selectedAtaSpec.Validate(result.TagData);

                // Left null when locking is not validated, and TocViewModel then reports no lock
                // errors.
                if (_settings.ValidateUserBankLocking)
                    validationResults.UserBankLockingValidation = TestUserBankLocks(progress, result, cancellationToken);

                var bankLockTester = new BankLockTester(_readerService);
                validationResults.IsTidBankLocked = bankLockTester.IsTidLocked(Epc.EpcTidData);
                validationResults.IsEpcBankLocked = bankLockTester.IsEpcLocked(Epc.EpcTidData);
                validationResults.IsReserveBankLocked = bankLockTester.IsReserveLocked(Epc.EpcTidData);
                // An unlocked EPC bank is shown as an EPC error; set before TagData, whose change
                // raises HasValidationError.
                Epc.HasLockError = !validationResults.IsEpcBankLocked;

                // TagData is assigned before _validationResults; its change notification
                // re-enables the commands that observe IsRead.
                TagData = new TagDataViewModel(_interactionService, _settings, result, validationResults);
                _validationResults = validationResults;

                return true;
            }
            catch (OperationCanceledException) {
                throw;
            }
            catch (Exception ex) {
                Logger.Error(ex, "An error occurred while validating the tag");
                return false;
            }
        }

        private VerifyUserBankLockResult TestUserBankLocks(ValidationProgressViewModel progress, ReadAtaTagResult result, CancellationToken cancellationToken) {
            // Progress is shown as a whole percentage: for action 3 of 12, the double cast gives
            // 0.25, which P0 formats as 25% (spacing follows the current culture).
            return new VerifyUserBankLock(_readerService).Invoke(Epc.EpcTidData, result.TagData, result.TagProfile.BlockSize,
                act => progress.StatusMessage = "Checking user bank locks\n" + string.Format("{0:P0} completed", (double)act.ActionNumber / act.TotalNumberOfActions), cancellationToken);
        }

        #endregion
    }
}
