using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syranex.Licensing
{
    /// <summary>
    /// Result of a license validation.
    /// </summary>
    public class LicenseValidationResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseValidationResult"/> class.
        /// </summary>
        /// <param name="errors">The errors.</param>
        internal LicenseValidationResult(IEnumerable<LicenseError> errors)
        {
            // A null error list is treated as empty, which yields a valid result.
            errors = errors ?? Enumerable.Empty<LicenseError>();
            // The errors are copied into a read-only list so changes to the source sequence cannot
            // alter validity later.
            Errors = new ReadOnlyCollection<LicenseError>(errors.ToList());
        }

        /// <summary>
        /// Gets a value indicating whether [is valid].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is valid]; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid => Errors.Count == 0;

        /// <summary>
        /// Gets the errors.
        /// </summary>
        /// <value>
        /// The errors.
        /// </value>
        public IReadOnlyList<LicenseError> Errors { get; }

        /// <summary>
        /// Gets a pre-constructed valid license result.
        /// </summary>
        /// <value>
        /// The success.
        /// </value>
        public static LicenseValidationResult Success { get; } = new LicenseValidationResult(Enumerable.Empty<LicenseError>());
    }
}
