using System.Threading.Tasks;

namespace Syranex.Licensing.Models
{
    /// <summary>
    /// Use Refresh to reload after activating elsewhere. RegistrationData can be null when the
    /// server reports a mismatch.
    /// </summary>
    public interface IInternetActivationProvider : IActivationProvider, IFeatureProvider
    {
        /// <summary>
        /// Activates the license onthe target machine using the provided
        /// internet activation parameters.
        /// </summary>
        /// <param name="licenseId">The license's id.</param>
        /// <param name="password">The license's password.</param>
        /// <returns>True if activation was successful.</returns>
        Task<bool> ActivateAsync(int licenseId, string password);
        /// <summary>
        /// Retreives the license's customer regisration information
        /// in the database.
        /// </summary>
        /// <param name="licenseId">The license's id.</param>
        /// <param name="password">The license's password.</param>
        /// <returns>The customer's registration information.</returns>
        Task<RegistrationData> GetRegistrationAsync(int licenseId, string password);
        /// <summary>
        /// Updates the license's customer registration information in the database.
        /// </summary>
        /// <param name="licenseId">The license's id.</param>
        /// <param name="password">The license's password.</param>
        /// <param name="data">The registration information to update.</param>
        /// <returns>True if the call to update the registration was successful.
        /// </returns>
        Task<bool> UpdateRegistrationAsync(int licenseId,
            string password,
            RegistrationData data);
    }
}
