using Syranex.Licensing.Models;

namespace Syranex.Licensing.Models
{
    /// <summary>
    /// Provides information about a license handled by this library.
    /// </summary>
    /// <remarks>
    /// Refresh reloads from storage. Validate collects all errors, including when the license is
    /// not activated.
    /// </remarks>
    public interface ILicense
    {
        /// <summary>
        /// Gets a value indicating whether this license is activated.
        /// </summary>
        /// <value>
        /// <c>true</c> if this license is activated; otherwise, <c>false</c>.
        /// </value>
        bool IsActivated { get; }

        /// <summary>
        /// Refreshes the state of this license from the values stored on the disk.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Validates this license using software protect features.
        /// </summary>
        LicenseValidationResult Validate();
    }
}
