namespace LormeNex.RFID.Services
{
    /// <summary>
    /// The interface for hiding diagnostics.
    /// </summary>
    public interface IDisplaySettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether the protocol responses are visible in the user interface.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        bool IsProtocolResponseVisible { get; set; }
    }
}
