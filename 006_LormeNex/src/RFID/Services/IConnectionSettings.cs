namespace LormeNex.RFID.Services
{
    /// <summary>
    /// The interface for setting the serial port name or connection details.
    /// </summary>
    public interface IConnectionSettings
    {
        /// <summary>
        /// Gets or sets the name of the port to which the reader is connected.
        /// </summary>
        string PortName { get; set; }
    }
}
