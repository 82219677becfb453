// Stand-in (stubs/): the select parameters shared by the read and write commands of the stand-in for the
// reader vendor's ASCII-protocol SDK.
namespace TechnologySolutions.Rfid.AsciiProtocol.Commands
{
    using System.Collections.Generic;

    /// <summary>
    /// A command that acts on the transponders a select picks.
    /// </summary>
    public abstract class SelectCommandBase : AsciiCommandBase
    {
        /// <summary>
        /// Gets or sets the bank the select data is matched in.
        /// </summary>
        public Databank SelectBank { get; set; }

        /// <summary>
        /// Gets or sets the select data as hex; null or empty selects every transponder.
        /// </summary>
        public string SelectData { get; set; }

        /// <summary>
        /// Gets or sets how many bits of the select data must match.
        /// </summary>
        public int SelectLength { get; set; }

        /// <summary>
        /// Gets or sets the bit of the select bank where matching starts; the EPC itself starts at bit 32.
        /// </summary>
        public int SelectOffset { get; set; }

        internal IEnumerable<SimulatedTag> Selected(ReaderFile reader)
        {
            return reader.Select(SelectBank, SelectData, SelectLength, SelectOffset);
        }
    }
}
