/*
 * Drives the tag viewer page: it embeds a ConnectScannerViewModel for the scanner connection and
 * fills Tags with one RfidTagViewModel per distinct EPC. Tags come either from an inventory run or
 * from transponders reported while the page is shown. The default collection view sorts ATA tags
 * first and can hide non-ATA tags. Entering the page subscribes to scanner reports, leaving it
 * unsubscribes and disconnects the scanner, and connection changes re-query whether Find Tags is
 * enabled.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Logging;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Syranex.Ata.Validator.Read;
using Syranex.Ata.Validator.Services;
using Syranex.Ata.Validator.TagViewer;
using NLog;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

namespace Syranex.Ata.Validator.ViewModels
{
    public class TagViewerPageViewModel : BindableBase,INavigationAware
    {
        #region Logger

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        private readonly IInteractionService _interactionService;

        public ObservableCollection<RfidTagViewModel> Tags { get; } = new ObservableCollection<RfidTagViewModel>();
        private RfidTagViewModel _selectedTag;



        private readonly ReaderService _service;
        private readonly IAtaConfigService _ataConfigService;
        private readonly IValidatorSettings _settings;
        private readonly AtaLog _ataLog;
        public TagViewerPageViewModel(IInteractionService interactionService, ReaderService service, IAtaConfigService configService, IValidatorSettings settings, AtaLog ataLog)
        {
            _interactionService = interactionService;
            _service = service;
            _ataConfigService = configService;
            _settings = settings;
            _ataLog = ataLog;
            ConnectScannerViewModel = new ConnectScannerViewModel(service, settings);
            // Connecting or disconnecting raises this event, which is the only trigger here that
            // re-queries FindTagsCommand.
            ConnectScannerViewModel.ScannerConnectionChangedEvent += ConnectScannerViewModelOnScannerConnectionChangedEvent;


            FindTagsCommand = new DelegateCommand(FindTags, CanFindTags);
            ClearTagsCommand = new DelegateCommand(ClearTags);

            var collectionView = CollectionViewSource.GetDefaultView(Tags);
            // Descending on a bool puts tags with IsAtaTag true ahead of the rest.
            collectionView.SortDescriptions.Add(new SortDescription(nameof(RfidTagViewModel.IsAtaTag), ListSortDirection.Descending));
            collectionView.Filter = ShowOnlyAtaTags;
        }


        public ConnectScannerViewModel ConnectScannerViewModel { get; }

        public DelegateCommand ClearTagsCommand { get;  }
        public DelegateCommand FindTagsCommand { get;  }

        /// <summary>
        /// Passes through the embedded view model's current version text.
        /// </summary>
        public string ScannerVersion => ConnectScannerViewModel.ScannerVersion;

        
        public RfidTagViewModel SelectedTag
        {
            get => _selectedTag;
            
            set
            {
                if(SetProperty(ref _selectedTag, value))
                {
                    RaisePropertyChanged(nameof(IsTagSelected));
                }
            }
        }

        public bool IsTagSelected => SelectedTag != null;

        
        #region INavigationAware
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _service.Scanner.TransponderReceived += OnReceivedTransponder;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _service.Scanner.TransponderReceived -= OnReceivedTransponder;
            try
            {
                // Leaving the page always closes the scanner, and any exception from Disconnect is
                // discarded.
                _service.Scanner.Disconnect();
            }
            catch
            {
                //Empty catch on purpose. Disconnect should never fail or throw, but just in case
                //see if it might.
            }
        }



        #endregion


        private void ClearTags()
        {
            Tags.Clear();
        }

        private void OnReceivedTransponder(string code, bool hasmore)
        {
            // The handler queues the work on the UI dispatcher, so the bound collection is only
            // changed on the UI thread and the duplicate check sees the latest list.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A code already in Tags, compared by EPC hex, is ignored.
                if (Tags.Any(t => Equals(t.Epc.Hex, code))) return;

                Tags.Add(new RfidTagViewModel(new EpcTidData {Epc = code}, _service, _settings, _ataConfigService, _ataLog, _interactionService));
            }));
        }
        private bool CanFindTags()
        {
            // Needs both a selected port and an open scanner connection.
            return ConnectScannerViewModel.SelectedComPort != null && _service.Scanner.IsConnected;
        }

        private void FindTags()
        {
            try
            {
                // Where runs lazily inside the foreach, so each EPC is checked after earlier ones
                // were added; a code repeated within one inventory is added once.
                var inventory = _service.Scanner.GetInventory()
                    .Where(e => !Tags.Any(t => Equals(t.Epc.Hex, e)));

                foreach (var tag in inventory)
                {
                    Tags.Add(new RfidTagViewModel(new EpcTidData {Epc = tag}, _service, _settings, _ataConfigService, _ataLog, _interactionService));
                }
            }
            catch (Exception e)
            {
                // Any failure, including one raised during enumeration, is logged and shown, and
                // tags added before it stay in the list.
                Logger.Error(e, "Failed to perform tag inventory.");
                MessageBox.Show(e.Message);
            }
        }

        private bool ShowOnlyAtaTags(object item)
        {
            var t = item as RfidTagViewModel;

            if (t == null) return false;

            // With FindOnlyAtaTags on, only EPCs whose hex begins with "3B" pass; with it off,
            // every tag view model passes.
            return _settings.FindOnlyAtaTags ? t.Epc.Hex.StartsWith("3B") : true;
        }

        private void ConnectScannerViewModelOnScannerConnectionChangedEvent(object sender, EventArgs eventArgs)
        {
            FindTagsCommand.RaiseCanExecuteChanged();
        }
    }
}
