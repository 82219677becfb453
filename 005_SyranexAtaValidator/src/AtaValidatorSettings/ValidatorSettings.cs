/*
 * Application settings with defaults, saved as XML through XmlHelpers.
 */
using System;
using System.IO;

namespace Syranex.Ata.Validator.AtaValidatorSettings
{
    public class ValidatorSettings : IValidatorSettings
    {
        /// <summary>
        /// XmlSerializer also calls this constructor before it applies the file's values. So any
        /// element missing from the file keeps its default here: the model file beside the
        /// executable, logs under common application data, and spec Ata2016.
        /// </summary>
        public ValidatorSettings()
        {
            var directory = AppDomain.CurrentDomain.BaseDirectory;
            ConfigurationFile = Path.Combine(directory, "Files", "AtaModel.xml");
            var dataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            PrintToFileFolderPath = Path.Combine(dataDir, "Syranex Corp\\ATA Tag Assistant\\Logs");
            SelectedAtaSpecKey = "Ata2016";
        }

        public string ConfigurationFile { get; set; }

        public string PrintToFileFolderPath { get; set; }

        public string ScanningTestingDistance { get; set; }

        public int CurrentInventoryPower { get; set; }

        public bool FindOnlyAtaTags { get; set; }

        public bool ValidateUserBankLocking { get; set; }

        public string SelectedAtaSpecKey { get; set; }

        public bool EnableDiagnosticDetails { get; set; }

        /// <summary>
        /// Always writes to the fixed common-application-data path, even when the settings were
        /// read from another directory.
        /// </summary>
        public void Save()
        {
            XmlHelpers.WriteSettingsToFile(this);
        }
    }
}
