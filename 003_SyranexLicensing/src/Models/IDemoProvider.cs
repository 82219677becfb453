using System;

namespace Syranex.Licensing.Models
{
    /// <summary>
    /// Provides information about a license for start a demo.
    /// </summary>
    /// <remarks>
    /// A time-limited demo. Start begins the trial period.
    /// </remarks>
    public interface IDemoProvider : ILicense, IFeatureProvider
    {
        /// <summary>
        /// Gets a value indicating whether this demo has been started.
        /// </summary>
        bool IsStarted { get; }

        /// <summary>
        /// Gets a value indicating whether this demo is expired.
        /// </summary>
        bool IsExpired { get; }

        /// <summary>
        /// Gets the number of days remaining on this demo.
        /// </summary>
        int DaysRemaining { get; }

        /// <summary>
        /// Gets the expiration date of this demo.
        /// </summary>
        DateTime ExpirationDate { get; }

        /// <summary>
        /// Starts the demo on the machine.
        /// </summary>
        void Start();
    }
}
