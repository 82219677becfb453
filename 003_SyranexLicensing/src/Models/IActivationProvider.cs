namespace Syranex.Licensing.Models
{
    /// <summary>
    /// Provides a way to activate a license.
    /// </summary>
    public interface IActivationProvider
    {
        /// <summary>
        /// Gets a value indicating whether the license is activated.
        /// </summary>
        bool IsActivated { get; }
    }
}
