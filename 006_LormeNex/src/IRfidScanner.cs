using System.Collections.Generic;

namespace LormeNex
{
    /// <summary>
    /// Event delegate for receiving EPC transponder codes.
    /// </summary>
    /// <param name="code">The code.</param>
    /// <param name="hasMore">True if expecting more codes.</param>
    public delegate void EpcInventoryDelegate(string code, bool hasMore);

    /// <summary>
    /// Event delegate for receiving barcode scans.
    /// </summary>
    /// <param name="data">The data scanned.</param>
    public delegate void BarcodeScannedDelegate(string data);

    /// <summary>
    /// Specifies the interface for an RFID scanner.
    /// </summary>
    public interface IRfidScanner : System.IDisposable
    {
        /// <summary>
        /// Occurs when [transponder received].
        /// </summary>
        event EpcInventoryDelegate TransponderReceived;
        /// <summary>
        /// Occurs when [barcode received].
        /// </summary>
        event BarcodeScannedDelegate BarcodeReceived;

        /// <summary>
        /// Gets whether a scanner is connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets or sets the power used when performing a transponder inventory.
        /// </summary>
        int InventoryPower { get; set; }

        /// <summary>
        /// Gets the port names for all COM ports.
        /// </summary>
        IEnumerable<string> GetPortNames();
        /// <summary>
        /// Gets the scanner sdk version and serial number.
        /// </summary>
        string GetScannerVersionInformation();
        /// <summary>
        /// Connects to the scanner.
        /// </summary>
        /// <param name="portName">Name of the port.</param>
        /// <returns>True if connected.</returns>
        bool Connect(string portName);
        /// <summary>
        /// Disconnects from the scanner.
        /// </summary>
        void Disconnect();
        /// <summary>
        /// Perform an inventory and return any EPC codes found.
        /// </summary>
        IEnumerable<string> GetInventory();
        /// <summary>
        /// Gets the user bank.
        /// </summary>
        /// <param name="epcMask">The EPC mask.</param>
        /// <param name="start">The start offset.</param>
        /// <param name="length">The length of data to retrieve.</param>
        byte[] GetUserBank(string epcMask, int start, int length);
        /// <summary>
        /// Gets the transponder id bank (the chip manufacturer's serial number and model).
        /// </summary>
        /// <param name="epcMask">The EPC mask.</param>
        /// <param name="start">The start offset.</param>
        /// <param name="length">The length of data to retrieve.</param>
        byte[] GetTidBank(string epcMask, int start, int length);
        /// <summary>
        /// Locks the EPC bank from subsequent programming operations.
        /// </summary>
        /// <param name="epcMask">The EPC mask.</param>
        IEnumerable<string> LockEpcBank(string epcMask);
    }
}
