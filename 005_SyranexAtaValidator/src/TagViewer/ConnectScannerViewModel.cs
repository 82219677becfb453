/*
 * Lets the user pick a serial port, connect or disconnect the scanner held by the shared
 * ReaderService, and keep the inventory power in range. The constructor fills the port list and
 * preselects the first port. Both commands refresh the connect command's enabled state and raise
 * ScannerConnectionChangedEvent, so an owning view model can update its own commands.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Syranex.Ata.Validator.Read;
using Prism.Commands;
using Prism.Mvvm;

namespace Syranex.Ata.Validator.TagViewer
{
    public class ConnectScannerViewModel : BindableBase
    {
        public ObservableCollection<string> AvailableComPorts { get; } = new ObservableCollection<string>();
        private string _selectedComPort;

        private string _scannerVersion;

        private readonly ReaderService _service;

        private readonly IValidatorSettings _settings;

        public ConnectScannerViewModel(ReaderService service,IValidatorSettings settings)
        {
            _service = service;
            _settings = settings;
            ScannerVersion = "Not Connected";

            ConnectCommand = new DelegateCommand(ConnectScanner, CanConnectScanner);
            DisconnectCommand = new DelegateCommand(DisconnectScanner);

            AvailableComPorts.Clear();
            AvailableComPorts.AddRange(_service.Scanner.GetPortNames());

            // With no ports the selection is null, which keeps ConnectCommand disabled.
            SelectedComPort = AvailableComPorts.FirstOrDefault();
            SetDefaultPower();
        }

        /// <summary>
        /// Raised with null event args after a successful connect and after every disconnect; a
        /// failed connect does not raise it.
        /// </summary>
        public event EventHandler ScannerConnectionChangedEvent;

        public DelegateCommand ConnectCommand { get; }

        public DelegateCommand DisconnectCommand { get; }

        public string SelectedComPort
        {
            get => _selectedComPort;

            set
            {
                if(SetProperty(ref _selectedComPort, value))
                {
                    ConnectCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsConnected => _service.Scanner.IsConnected;

        public string ScannerVersion
        {
            get => _scannerVersion;
            set => SetProperty(ref _scannerVersion, value);
        }

        private bool CanConnectScanner()
        {
            return !string.IsNullOrWhiteSpace(SelectedComPort) && !IsConnected;
        }


        private void ConnectScanner()
        {
            // A false result from Connect leaves the version text, the power and the command state
            // untouched.
            if(!_service.Scanner.Connect(SelectedComPort))
                return;

            RaisePropertyChanged(nameof(IsConnected));
            ScannerVersion = _service.Scanner.GetScannerVersionInformation();
            // Re-applies the power setting now that the scanner is connected.
            SetDefaultPower();
            ConnectCommand.RaiseCanExecuteChanged();
            
            ScannerConnectionChangedEvent?.Invoke(this, null);
        }


        private void DisconnectScanner()
        {
            _service.Scanner.Disconnect();
            RaisePropertyChanged(nameof(IsConnected));
            ConnectCommand.RaiseCanExecuteChanged();
            ScannerConnectionChangedEvent?.Invoke(this, null);
        }

        private void SetDefaultPower()
        {
            // Keeps 10 to 29 inclusive: a stored 20 is passed through, while 5 or 30 becomes 29 in
            // both the scanner and the settings object.
            if(_settings.CurrentInventoryPower < 10 || _settings.CurrentInventoryPower > 29)
            {
                _service.Scanner.InventoryPower = 29;
                _settings.CurrentInventoryPower = 29;
            }
            else
            {
                _service.Scanner.InventoryPower = _settings.CurrentInventoryPower;
            }
        }
    }
}
