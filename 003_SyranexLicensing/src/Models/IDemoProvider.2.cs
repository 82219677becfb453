using System;

namespace Syranex.Licensing.Models
{
    /// <summary>
    /// A time-limited demo. Start begins the trial period.
    /// </summary>
    public interface IDemoProvider : IFeatureProvider
    {
        bool IsStarted { get; }
        bool IsExpired { get; }
        DateTime ExpirationDate { get; }
        int DaysRemaining { get; }

        void Start();
    }
}
