namespace Syranex.Licensing.Models
{
    /// <summary>
    /// ComputerId is fixed per machine. SessionCode changes on each reset, and any previously
    /// issued activation code then no longer works.
    /// </summary>
    public interface IPhoneActivationProvider : IActivationProvider, IFeatureProvider
    {
        bool IsActivated { get; }
        int SessionCode { get; }
        int ComputerId { get; }

        /// <summary>
        /// Activates the license with the provided activation code.
        /// </summary>
        /// <param name="activationCode">The target machine's activation code.</param>
        /// <returns>True if activation was successful.</returns>
        bool Activate(int activationCode);
        /// <summary>
        /// Resets the current session code.
        /// </summary>
        void ResetSessionCode();
    }
}
