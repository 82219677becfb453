/*
 * Wraps one read ATA tag for display. It holds a record view for each record read from the tag,
 * plus records that failing spec validations name but the read did not return. It also builds
 * views for the TID, reserve bank and table of contents from the same validation results. The
 * error flags combine these parts, and the first record is selected on creation.
 */
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Operations;
using Syranex.Ata.Spec.Validation;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Syranex.Ata.Validator.Services;
using Syranex.Ata.Validator.TagViewer.Records;
using Syranex.Ata.Validator.TagViewer.Toc;
using Syranex.Ata.Validator.TagViewer.Reserve;
using Syranex.Ata.Validator.TagViewer.Tid;
using Prism.Mvvm;

namespace Syranex.Ata.Validator.TagViewer {

    public class TagDataViewModel : BindableBase, IRecordsViewModel {
        #region Fields

        private RecordViewModel _selectedRecord;

        private readonly List<RecordViewModel> _records;

        #endregion

        #region Ctor

        public TagDataViewModel(IInteractionService interactionService, IValidatorSettings settings, ReadAtaTagResult readResult, ValidationResults validationResults) {
            Data = readResult.TagData;

            // Each read record gets the CRC that the read result calculated for it, to compare
            // with the stored one.
            _records = Data.Records.Select(record => new RecordViewModel(interactionService,
                settings,
                record,
                readResult.GetCalculatedCrc(record),
                validationResults,
                Data.TableOfContents.TagFormat)).ToList();

            // If we have records with errors that are missing (i.e. not in the Data.Records collection)
            // then add them to the record list.
            foreach (RecordData record in validationResults.SpecValidation.TagValidations.Where(x => x.HasError).SelectMany(x => x.ValidatedObjects).OfType<RecordData>().Distinct().Where(record => !Data.Records.Contains(record))) {
                // Distinct keeps a record named by several failing validations from being added
                // twice; these records were not read, so 0 is passed as their calculated CRC.
                _records.Add(new RecordViewModel(interactionService,
                    settings,
                    record,
                    0,
                    validationResults,
                    Data.TableOfContents.TagFormat));
            }

            // Reserve takes an error flag, hence the negated lock state, while Tid takes the lock
            // state itself.
            Tid = new TidViewModel(settings, Data.Tid, validationResults.IsTidBankLocked);
            Reserve = new ReserveViewModel(settings, !validationResults.IsReserveBankLocked);
            // UserBankLockingValidation is null when user-bank locking was not tested, which
            // leaves the ToC without lock errors.
            TableOfContents = new TocViewModel(interactionService,
                settings,
                Data.TableOfContents,
                readResult.GetCalculatedCrc(Data.TableOfContents),
                validationResults.UserBankLockingValidation);
            // Null when there are no records.
            SelectedRecord = _records.FirstOrDefault();
        }

        #endregion

        #region Properties

        public TagData Data { get; }

        public IEnumerable<RecordViewModel> Records => _records.AsEnumerable();

        public TocViewModel TableOfContents { get; }

        public TidViewModel Tid { get; }

        public ReserveViewModel Reserve { get; }

        public RecordViewModel SelectedRecord {
            get => _selectedRecord;
            set => SetProperty(ref _selectedRecord, value);
        }

        public bool HasRecordError {
            get { return _records.Any(r => r.HasError); }
        }

        /// <summary>
        /// Covers ToC CRC or lock errors, the TID lock and the reserve bank; EPC errors are not
        /// part of it and are added in RfidTagViewModel.HasValidationError.
        /// </summary>
        public bool HasTagError {
            get {
                return TableOfContents.HasError || Tid.HasLockError || Reserve.HasError;
            }
        }
        public bool HasAnyError {
            get { return HasRecordError || HasTagError; }
        }

        #endregion
    }
}
