/*
 * Settings that callers edit through these properties and persist with Save, including the model
 * file path and the selected spec key.
 */
namespace Syranex.Ata.Validator.AtaValidatorSettings
{
    public interface IValidatorSettings
    {
        string ConfigurationFile { get; set; }

        string PrintToFileFolderPath { get; set; }

        string ScanningTestingDistance { get; set; }

        int CurrentInventoryPower { get; set; }

        bool FindOnlyAtaTags { get; set; }

        bool ValidateUserBankLocking { get; set; }

        string SelectedAtaSpecKey { get; set; }

        bool EnableDiagnosticDetails { get; set; }

        void Save();

    }
}
