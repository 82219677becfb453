namespace LormeNex.RFID.Services
{
    /// <summary>
    /// Interface for connecting to and disconnecting from an RFID reader
    /// </summary>
    public interface IReaderConnect
    {
        /// <summary>
        /// Gets a value indicating whether the RFID reader is connected.
        /// </summary>
        bool IsConnected { get; }
        /// <summary>
        /// Gets or sets the name of the port to which the reader is connected.
        /// </summary>
        string PortName { get; set; }
        /// <summary>
        /// Connects to the RFID reader
        /// </summary>
        void Connect();
        /// <summary>
        /// Disconnects from the RFID reader.
        /// </summary>
        void Disconnect();
    }
}
