namespace Syranex.Licensing.Models
{
    /// <summary>
    /// Refresh reloads from storage. Validate collects all errors, including when the license is
    /// not activated.
    /// </summary>
    public interface ILicense
    {
        void Refresh();
        bool IsActivated { get; }

        LicenseValidationResult Validate();
    }
}
