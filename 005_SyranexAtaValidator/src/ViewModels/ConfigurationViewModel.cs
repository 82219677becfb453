/*
 * Edits the validator settings on a page: the constructor copies each stored setting into a
 * bindable property, and Save writes them back and persists them before publishing PopPageEvent to
 * leave the page. Choosing a configuration file reloads the ATA model from that XML file and
 * rebuilds the AtaSpecs list, trying to keep the selected spec by Id. SaveCommand is enabled only
 * while a configuration file path and a spec are both set, and the setters for those two
 * properties re-query it. Cancel leaves the page without writing anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Syranex.Ata.Spec.Exceptions;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Model.Serialization;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Syranex.Ata.Validator.Framework.Navigation;
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace Syranex.Ata.Validator.ViewModels
{
    public class ConfigurationViewModel : BindableBase
    {
        #region Logger

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        private readonly PopPageEvent _popPageEvent;
        private readonly IValidatorSettings _settings;

        /// <summary>
        /// Starts as the service's model and is replaced by each successful file load; Save hands
        /// whichever model is current to the config service.
        /// </summary>
        private AtaModel _ataModel;
        public ObservableCollection<AtaSpec> AtaSpecs { get; } = new ObservableCollection<AtaSpec>();

        private readonly IAtaConfigService _ataConfigService;
        private string _configurationFile;
        private string _logFileFolder;
        private string _scanningTestingDistance;
        private int _currentInventoryPower;
        private bool _findOnlyAtaTags;
        private bool _validateUserBankLocking;
        private AtaSpec _selectedAtaSpec;
        private bool _enableDiagnosticDetails;

        public ConfigurationViewModel(IEventAggregator eventAggregator, IValidatorSettings settings, IAtaConfigService ataConfigService)
        {
            _settings = settings;
            _popPageEvent = eventAggregator.GetEvent<PopPageEvent>();
            _ataConfigService = ataConfigService;
            _ataModel = ataConfigService.AtaModel;
            AtaSpecs.AddRange(_ataModel.AtaSpecs.Values);
            // The commands are created before the properties are assigned because the
            // ConfigurationFile and SelectedAtaSpec setters call
            // SaveCommand.RaiseCanExecuteChanged.
            SaveCommand = new DelegateCommand<string>(Save, CanSave);
            CancelCommand = new DelegateCommand(Cancel);
            SelectLogFileFolderCommand = new DelegateCommand(ExecuteSelectPrintToFileFolder, CanSelectPrintToFileFolder);
            SelectConfigurationFileCommand = new DelegateCommand(ExecuteSelectConfigurationFile, CanSelectConfigurationFile);

            // The spec is chosen before ConfigurationFile is set, so the file reload that follows
            // can reselect the spec with the same Id from the freshly loaded list.
            SelectedAtaSpec = AtaSpecs.FirstOrDefault(x => x.Id == settings.SelectedAtaSpecKey);
            ConfigurationFile = settings.ConfigurationFile;
            LogFileFolder = settings.PrintToFileFolderPath;
            ScanningTestingDistance = settings.ScanningTestingDistance;
            CurrentInventoryPower = settings.CurrentInventoryPower;
            FindOnlyAtaTags = settings.FindOnlyAtaTags;
            // ValidateUserBankLocking is assigned before EnableDiagnosticDetails; a stored false
            // matches the field's default and changes nothing, so the stored diagnostic value is
            // restored unchanged.
            ValidateUserBankLocking = settings.ValidateUserBankLocking;
            EnableDiagnosticDetails = settings.EnableDiagnosticDetails;
        }

        private void Save(string saveSettings)
        {
            // The view passes the string parameter; only an exact, case-sensitive "True" persists
            // the settings, and any other value just closes the page.
            if (saveSettings.Equals("True"))
            {
                _ataConfigService.SetAtaModel(_ataModel);
                _settings.ConfigurationFile = ConfigurationFile;
                // CanSave gates the command on SelectedAtaSpec being non-null, so Id is
                // reachable when invoked through the command.
                _settings.SelectedAtaSpecKey = SelectedAtaSpec.Id;
                _settings.PrintToFileFolderPath = LogFileFolder;
                _settings.ScanningTestingDistance = ScanningTestingDistance;
                _settings.CurrentInventoryPower = CurrentInventoryPower;
                _settings.FindOnlyAtaTags = FindOnlyAtaTags;
                _settings.ValidateUserBankLocking = ValidateUserBankLocking;
                _settings.EnableDiagnosticDetails = EnableDiagnosticDetails;

                _settings.Save();
            }

            _popPageEvent.Publish(new PopPageEventArgs());
        }

        private void Cancel()
        {
            _popPageEvent.Publish(new PopPageEventArgs());
        }

        private bool CanSave(string arg)
        {
            return !String.IsNullOrWhiteSpace(ConfigurationFile) && SelectedAtaSpec != null;
        }

        public DelegateCommand SelectLogFileFolderCommand { get; }
        public DelegateCommand SelectConfigurationFileCommand { get; }
        public DelegateCommand<string> SaveCommand { get; }
        public DelegateCommand CancelCommand { get; }

        public string ConfigurationFile
        {
            get => _configurationFile;

            set
            {
                SetProperty(ref _configurationFile, value);
                // A null path clears the property and returns before reloading or re-querying
                // SaveCommand.
                if (null == value) return;
                var serializer = new AtaModelSerializer();
                try
                {
                    // If the file cannot be opened, the exception is caught before the list is
                    // cleared, so the previous specs and selection stay.
                    using (var fileStream = new FileStream(value, FileMode.Open, System.IO.FileAccess.Read ))
                    {
                        var currentlySelectedAtaSpec = SelectedAtaSpec;
                        // Once the list is cleared, a parse failure leaves it empty with no
                        // selection, which disables Save until a loadable file is chosen.
                        AtaSpecs.Clear();
                        SelectedAtaSpec = null;
                        var xdocument = XDocument.Load(fileStream, LoadOptions.SetLineInfo);
                        _ataModel = serializer.Deserialize(xdocument);
                        AtaSpecs.AddRange(_ataModel.AtaSpecs.Values);
                        if (currentlySelectedAtaSpec != null)
                        {
                            // Yields null when the new file has no spec with the old Id.
                            SelectedAtaSpec = AtaSpecs.FirstOrDefault(x => x.Id == currentlySelectedAtaSpec.Id);
                        }
                    }
                }
                catch (XmlParsingException e)
                {
                    // Parse errors from the spec serializer and XML syntax errors both report a
                    // line number; any other failure is shown without one, and all of them are
                    // logged.
                    MessageBox.Show($"Failed to load configuration file.\n\nReason: {e.Message}\n\nLine: {e.LineNumber}", "ATA Model Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Logger.Error(e);
                }
                catch (System.Xml.XmlException e)
                {
                    MessageBox.Show($"Failed to load configuration file.\n\nReason: {e.Message}\n\nLine: {e.LineNumber}", "ATA Model Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Logger.Error(e);
                }
                catch (System.Exception e)
                {
                    MessageBox.Show($"Failed to load configuration file.\n\nReason: {e.Message}", "ATA Model Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Logger.Error(e);
                }

                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        
        public string LogFileFolder
        {
            get => _logFileFolder;

            set => SetProperty(ref _logFileFolder, value);
        }

        public string ScanningTestingDistance
        {
            get => _scanningTestingDistance;

            set => SetProperty(ref _scanningTestingDistance, value);
        }

        public int CurrentInventoryPower
        {
            get => _currentInventoryPower;

            // No range check here; SetDefaultPower in ConnectScannerViewModel replaces a stored
            // value outside 10 to 29 with 29 when it runs.
            set => SetProperty(ref _currentInventoryPower, value);
        }

        public bool FindOnlyAtaTags
        {
            get => _findOnlyAtaTags;
            set => SetProperty(ref _findOnlyAtaTags, value);
        }

        public bool ValidateUserBankLocking
        {
            get => _validateUserBankLocking;
            set
            {
                // Turning validation off also clears EnableDiagnosticDetails; turning it back on
                // does not restore it.
                if(SetProperty(ref _validateUserBankLocking, value))
                {
                    if(!_validateUserBankLocking)
                    {
                        EnableDiagnosticDetails = false;
                    }
                }
            }
        }

        public AtaSpec SelectedAtaSpec
        {
            get => _selectedAtaSpec;

            set
            {
                // Setting this to null, as the reload does, disables Save through CanSave.
                SetProperty(ref _selectedAtaSpec, value);
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public bool EnableDiagnosticDetails
        {
            get => _enableDiagnosticDetails;
            set => SetProperty(ref _enableDiagnosticDetails, value);
        }
        

        private void ExecuteSelectPrintToFileFolder()
        {
            // The folder is only updated when the dialog is confirmed; cancelling keeps the
            // current path.
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    LogFileFolder = dialog.SelectedPath;
                }
            }
        }

        private static bool CanSelectPrintToFileFolder()
        {
            return true;
        }

        private void ExecuteSelectConfigurationFile()
        {
            using var dialog = new OpenFileDialog
            {
                Filter = "Ata Configuration Files|*.xml",
                Title = "Select a Configuration File"
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Goes through the ConfigurationFile setter, so confirming the dialog immediately
                // reloads the ATA model from that file.
                ConfigurationFile = dialog.FileName;
            }
        }

        private static bool CanSelectConfigurationFile()
        {
            return true;
        }
    }
}
