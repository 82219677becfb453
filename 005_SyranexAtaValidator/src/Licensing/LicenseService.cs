using Syranex.Licensing;

namespace Syranex.Ata.Validator.Licensing
{
    /// <summary>
    /// License state from the LicenseManager; the app can run only with an activated license.
    /// </summary>
    public class LicenseService : ILicenseService
    {
        private readonly LicenseManager _licenseManager;

        public LicenseService(LicenseManager licenseManager)
        {
            _licenseManager = licenseManager;
            _licenseManager.ValidateLicenses();
        }

        public bool HasActivatedLicense => _licenseManager.HasActivatedLicense;

        public bool CanRun => HasActivatedLicense;

        /// <summary>
        /// Shows the activation window, then validates again and reports whether a license is now activated.
        /// </summary>
        public bool StartActivationWizard()
        {
            new ActivationWindow { DataContext = new ActivationViewModel(_licenseManager) }.ShowDialog();
            _licenseManager.ReloadLicenses();
            _licenseManager.ValidateLicenses();
            return HasActivatedLicense;
        }
    }
}
