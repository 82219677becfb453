using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LormeNex;
using Prism.Commands;
using Prism.Mvvm;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Syranex.Ata.Validator.Services;
using Syranex.Ata.Validator.TagViewer;
using Syranex.Ata.Validator.TagViewer.Epc;

namespace Syranex.Ata.Validator.BarcodeVerification
{
    /// <summary>
    /// Compares each barcode the reader scans while the modal is open with the read tag: a barcode
    /// verification rule decides where it applies, otherwise the scanned value must equal the tag's value
    /// for the same TEI in a record that holds it; the EPC's manager, part and serial numbers are compared too.
    /// </summary>
    public class BarcodeVerificationModalViewModel : BindableBase
    {
        private readonly IInteractionService _interactionService;
        private readonly RfidScanner _scanner;
        private readonly EpcViewModel _epc;
        private readonly TagDataViewModel _tagData;
        private readonly ApplicationConfiguration _configuration;
        private VerificationState _state;
        private string _barcode;
        private IReadOnlyList<BarcodeEntryViewModel> _entries = new List<BarcodeEntryViewModel>();

        public BarcodeVerificationModalViewModel(IInteractionService interactionService, IValidatorSettings settings, RfidScanner scanner,
            EpcViewModel epc, TagDataViewModel tagData, ApplicationConfiguration configuration)
        {
            _interactionService = interactionService;
            _scanner = scanner;
            _epc = epc;
            _tagData = tagData;
            _configuration = configuration;
            CloseCommand = new DelegateCommand(OnCloseExecuted);
            // Raised off the UI thread; only property changes follow, which bindings marshal themselves.
            _scanner.BarcodeReceived += OnBarcodeReceived;
        }

        public ICommand CloseCommand { get; }

        public VerificationState State
        {
            get => _state;
            private set => SetProperty(ref _state, value);
        }

        public string Barcode
        {
            get => _barcode;
            private set => SetProperty(ref _barcode, value);
        }

        public IReadOnlyList<BarcodeEntryViewModel> Entries
        {
            get => _entries;
            private set => SetProperty(ref _entries, value);
        }

        private void OnBarcodeReceived(string barcode)
        {
            // The first parser that finds entries in the scan is used.
            var scanned = _configuration.BarcodeParsers.Values.Select(parser => parser.Parse(barcode).ToList())
                                        .FirstOrDefault(entries => entries.Count > 0) ?? new List<RecordEntry>();

            var results = scanned.Select(Compare).Where(result => result != null).ToList();
            var epc = _epc.AtaEpc;
            if(epc != null)
            {
                var scannedEpc = EpcData.ConstructEpc(scanned);
                AddEpcResult(results, "EPC manager number", scannedEpc.ManagerNumber, epc.ManagerNumber);
                AddEpcResult(results, "EPC part number", scannedEpc.PartNumber, epc.PartNumber);
                AddEpcResult(results, "EPC serial number", scannedEpc.SerialNumber, epc.SerialNumber);
            }

            Barcode = barcode;
            Entries = results;
            State = results.Count > 0 && results.All(result => result.IsMatch) ? VerificationState.Verified : VerificationState.Rejected;
        }

        /// <summary>
        /// Null when the tag holds no record with the scanned TEI.
        /// </summary>
        private BarcodeEntryViewModel Compare(RecordEntry scanned)
        {
            foreach(var record in _tagData.Data.Records)
            {
                var rule = _configuration.BarcodeVerifications.FirstOrDefault(r => r.IsApplicableTo(scanned, record));
                var tagEntry = record.Content?.FirstOrDefault(e => e.Tei == scanned.Tei);
                if(rule != null)
                    return new BarcodeEntryViewModel(scanned.Tei, scanned.Value, tagEntry?.Value, rule.IsMatch(scanned, record));
                if(tagEntry != null)
                    return new BarcodeEntryViewModel(scanned.Tei, scanned.Value, tagEntry.Value, tagEntry.Value == scanned.Value);
            }

            return null;
        }

        private static void AddEpcResult(ICollection<BarcodeEntryViewModel> results, string label, string scannedValue, string epcValue)
        {
            // The scan says nothing of a number it does not hold.
            if(!string.IsNullOrEmpty(scannedValue))
                results.Add(new BarcodeEntryViewModel(label, scannedValue, epcValue, scannedValue == epcValue));
        }

        private void OnCloseExecuted()
        {
            _scanner.BarcodeReceived -= OnBarcodeReceived;
            _interactionService.PopModal();
        }
    }
}
