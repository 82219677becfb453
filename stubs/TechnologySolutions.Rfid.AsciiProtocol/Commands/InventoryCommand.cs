// Stand-in (stubs/): the inventory command of the stand-in for the reader vendor's ASCII-protocol SDK:
// answers one EP line per tag in the simulated reader's file.
namespace TechnologySolutions.Rfid.AsciiProtocol.Commands
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Arguments of a transponder found by an inventory.
    /// </summary>
    public class TransponderDataEventArgs : EventArgs
    {
        internal TransponderDataEventArgs(TransponderData transponder, bool moreAvailable)
        {
            Transponder = transponder;
            MoreAvailable = moreAvailable;
        }

        /// <summary>
        /// Gets the transponder.
        /// </summary>
        public TransponderData Transponder { get; }

        /// <summary>
        /// Gets whether more transponders of the same inventory follow.
        /// </summary>
        public bool MoreAvailable { get; }
    }

    /// <summary>
    /// Finds the transponders in the field.
    /// </summary>
    public class InventoryCommand : AsciiCommandBase
    {
        /// <summary>
        /// Raised for each transponder found, also for EP lines the reader sends without being asked.
        /// </summary>
        public event EventHandler<TransponderDataEventArgs> TransponderReceived;

        /// <summary>
        /// Gets or sets the output power in dBm, 10 to 29; null leaves the reader's own.
        /// </summary>
        public int? OutputPower { get; set; }

        internal override void Execute(ReaderFile reader, List<string> reply)
        {
            if (OutputPower < 10 || OutputPower > 29)
            {
                reply.Add("ER: output power out of range");
                return;
            }

            foreach (var tag in reader.Tags)
            {
                reply.Add("EP: " + tag.EpcHex);
            }

            reply.Add("OK:");
        }

        protected override bool ReportsUnasked(string header)
        {
            return header == "EP";
        }

        protected override void OnLine(AsciiResponseLine line, bool moreAvailable)
        {
            if (line.Header == "EP")
            {
                TransponderReceived?.Invoke(this, new TransponderDataEventArgs(new TransponderData { Epc = line.Value }, moreAvailable));
            }
        }
    }
}
