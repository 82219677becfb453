// Stand-in (stubs/): the version command of the stand-in for the reader vendor's ASCII-protocol SDK: answers
// the serial number in the simulated reader's file.
namespace TechnologySolutions.Rfid.AsciiProtocol.Commands
{
    using System.Collections.Generic;

    /// <summary>
    /// Asks the reader for its version information.
    /// </summary>
    public class VersionInformationCommand : AsciiCommandBase
    {
        /// <summary>
        /// Gets the reader's serial number from the last reply.
        /// </summary>
        public string SerialNumber { get; private set; }

        internal override void Execute(ReaderFile reader, List<string> reply)
        {
            reply.Add("SN: " + reader.SerialNumber);
            reply.Add("OK:");
        }

        protected override void OnLine(AsciiResponseLine line, bool moreAvailable)
        {
            if (line.Header == "SN")
            {
                SerialNumber = line.Value;
            }
        }
    }
}
