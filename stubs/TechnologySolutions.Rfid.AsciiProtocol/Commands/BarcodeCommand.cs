// Stand-in (stubs/): the barcode command of the stand-in for the reader vendor's ASCII-protocol SDK: reports
// the BC lines the simulated reader sends for barcode lines added to its file.
namespace TechnologySolutions.Rfid.AsciiProtocol.Commands
{
    using System;

    /// <summary>
    /// Arguments of a scanned barcode.
    /// </summary>
    public class BarcodeEventArgs : EventArgs
    {
        internal BarcodeEventArgs(string barcode)
        {
            Barcode = barcode;
        }

        /// <summary>
        /// Gets the barcode.
        /// </summary>
        public string Barcode { get; }
    }

    /// <summary>
    /// Reports barcode scans.
    /// </summary>
    public class BarcodeCommand : AsciiCommandBase
    {
        /// <summary>
        /// Raised for each barcode scanned.
        /// </summary>
        public event EventHandler<BarcodeEventArgs> BarcodeReceived;

        protected override bool ReportsUnasked(string header)
        {
            return header == "BC";
        }

        protected override void OnLine(AsciiResponseLine line, bool moreAvailable)
        {
            if (line.Header == "BC")
            {
                BarcodeReceived?.Invoke(this, new BarcodeEventArgs(line.Value));
            }
        }
    }
}
