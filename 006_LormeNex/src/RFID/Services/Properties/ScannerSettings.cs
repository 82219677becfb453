namespace LormeNex.RFID.Services.Properties
{
    /// <summary>
    /// Scanner settings
    /// </summary>
    internal class ScannerSettings : IConnectionSettings, IDisplaySettings
    {
        /// <summary>
        /// Gets or sets the name of the port to which the reader is connected.
        /// </summary>
        public string PortName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the protocol responses are visible in the user interface.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsProtocolResponseVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to include the checksum in an inventory operation.
        /// </summary>
        public string CommonParametersIncludeChecksum { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to include the date and time in an inventory operation.
        /// </summary>
        public string CommonParametersIncludeDateTime { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to include an alert in an inventory operation.
        /// </summary>
        public string CommonParametersUseAlert { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to include an index in an inventory operation.
        /// </summary>
        public string CommonParametersIncludeIndex { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to include the PC value in an inventory operation.
        /// </summary>
        public string CommonParametersIncludePC { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to include the transponder RSSI in an inventory operation.
        /// </summary>
        public string CommonParametersIncludeTransponderRssi { get; set; }
        /// <summary>
        /// Gets or sets the power used when interrogating tags.
        /// </summary>
        public string CommonParametersOutputPower { get; set; }
    }
}
