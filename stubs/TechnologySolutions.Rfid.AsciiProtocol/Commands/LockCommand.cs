// Stand-in (stubs/): the lock command of the stand-in for the reader vendor's ASCII-protocol SDK: permalocks the
// select bank of each selected tag of the simulated reader's file and saves the file.
namespace TechnologySolutions.Rfid.AsciiProtocol.Commands
{
    using System.Collections.Generic;

    /// <summary>
    /// Permalocks the select bank of the selected transponders; with no select data every transponder in the field.
    /// </summary>
    public class LockCommand : SelectCommandBase
    {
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

            ForEachTag(Selected(reader), reply, tag =>
            {
                tag.PermaLocked.Add(SelectBank);
                reader.Save(tag);
                return null;
            });
        }
    }
}
