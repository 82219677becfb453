using System;
using System.Collections.Generic;
using System.Linq;
using Syranex.Licensing.Models;


namespace Syranex.Licensing
{
    /// <summary>
    /// Handles validating and getting information about validated licenses.
    /// </summary>
    /// <remarks>
    /// <para>Call <see cref="ValidateLicenses"/> to populate this manager with the validation results of the licenses
    /// that were included during construction.</para>
    /// </remarks>
    public class LicenseManager
    {
        private readonly List<ILicense> _licenses;

        private Dictionary<ILicense, LicenseValidationResult> _validationResults;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseManager"/> class.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="licenses">The licenses.</param>
        /// <exception cref="ArgumentNullException"><paramref name="licenses"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Atleast 1 license is required in <paramref name="licenses"/>.</exception>
        public LicenseManager(string productName, IEnumerable<ILicense> licenses)
        {
            ProductName = productName;

            // The input is materialized once so a lazy sequence is not enumerated again and the
            // null check covers it.
            var licenseDTOs = licenses?.ToList();
            if (licenseDTOs == null)
                throw new ArgumentNullException(nameof(licenses));

            _licenses = licenseDTOs;

            // An empty list is rejected, so provider lookups and validation always have at least
            // one license.
            if (_licenses.Count == 0)
                throw new ArgumentException("Atleast one license type must be included.", nameof(licenses));

            // Until ValidateLicenses runs, ValidLicenses and InvalidLiceses are empty and
            // HasActivatedLicense is false.
            _validationResults = new Dictionary<ILicense, LicenseValidationResult>();
        }

        /// <summary>
        /// Gets the name of the product being licensed.
        /// </summary>
        /// <value>
        /// The name of the product.
        /// </value>
        public string ProductName { get; }

        /// <summary>
        /// Gets the licenses.
        /// </summary>
        /// <value>
        /// The licenses.
        /// </value>
        public IEnumerable<ILicense> Licenses => _licenses.AsEnumerable();

        /// <summary>
        /// Gets a value indicating whether one or more of the <see cref="ValidLicenses"/> is activated.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [holds activated license]; otherwise, <c>false</c>.
        /// </value>
        public bool HasActivatedLicense => ValidLicenses.Any(lic => lic.IsActivated);

        /// <summary>
        /// Gets the licenses that are valid from <see cref="ValidateLicenses"/>.
        /// </summary>
        /// <value>
        /// The valid licenses.
        /// </value>
        public IEnumerable<ILicense> ValidLicenses => _validationResults.Where(item => item.Value.IsValid).Select(item => item.Key);

        /// <summary>
        /// Gets the licenses that are invalid from <see cref="ValidateLicenses"/>.
        /// </summary>
        /// <value>
        /// The invalid licenses.
        /// </value>
        public IEnumerable<ILicense> InvalidLiceses => _validationResults.Where(item => !item.Value.IsValid).Select(item => item.Key);

        /// <summary>
        /// Checks whether or not this manager is holding a license with a provider.
        /// </summary>
        /// <typeparam name="T">The type of provider.</typeparam>
        /// <returns><c>true</c> if <see cref="Licenses"/> contains <c>T</c>; otherwise; <c>false</c>.</returns>
        public bool HasProvider<T>() where T : IFeatureProvider
        {
            // This checks all held licenses, not only valid ones, so a provider is found even when
            // its license failed validation.
            return Licenses.OfType<T>().Any();
        }

        /// <summary>
        /// Gets a license holding the specified provider.
        /// </summary>
        /// <typeparam name="T">The type of provider.</typeparam>
        /// <returns>The <typeparamref name="T"/> if it was found, else <c>null.</c></returns>
        public T GetProvider<T>() where T : IFeatureProvider
        {
            // The first match in construction order is returned, whether or not it is valid.
            return Licenses.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Reloads and validates the <see cref="Licenses"/>.
        /// </summary>
        public void ValidateLicenses()
        {
            // The whole result map is replaced, not merged, so earlier results never linger.
            // Licenses are used as keys by reference, so adding the same instance twice makes
            // ToDictionary throw.
            _validationResults = Licenses.ToDictionary(lic => lic, lic => lic.Validate());
        }

        /// <summary>
        /// Reloads the data within the <see cref="Licenses"/>.
        /// </summary>
        /// <remarks>
        /// <para>You will need to call <see cref="ValidateLicenses"/> afterwards because no validation is performed by this method.</para>
        /// </remarks>
        public void ReloadLicenses()
        {
            // Only state is reloaded; validation results stay stale until ValidateLicenses is
            // called.
            foreach (var lic in Licenses)
            {
                lic.Refresh();
            }
        }

        /// <summary>
        /// Gets the validation result after <see cref="ValidateLicenses"/> was called.
        /// </summary>
        /// <param name="license">The license.</param>
        /// <returns>The <see cref="LicenseValidationResult"/> if found, else <c>null</c>.</returns>
        public LicenseValidationResult GetValidationResult(ILicense license)
        {
            // Null means the license was not validated in the last ValidateLicenses call, which
            // differs from a result with errors.
            if (!_validationResults.TryGetValue(license, out var result))
                return null;

            return result;
        }
    }
}
