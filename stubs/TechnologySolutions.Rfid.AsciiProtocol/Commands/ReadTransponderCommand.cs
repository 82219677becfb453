// Stand-in (stubs/): the read command of the stand-in for the reader vendor's ASCII-protocol SDK: answers an
// EP and an RD line (the words read) per selected tag of the simulated reader's file.
namespace TechnologySolutions.Rfid.AsciiProtocol.Commands
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Reads words from a bank of the selected transponders.
    /// </summary>
    public class ReadTransponderCommand : SelectCommandBase
    {
        /// <summary>
        /// Gets or sets the access password as hex; the simulated tags lock no bank against reading, so none is needed.
        /// </summary>
        public string AccessPassword { get; set; }

        /// <summary>
        /// Gets or sets the bank to read.
        /// </summary>
        public Databank Bank { get; set; }

        /// <summary>
        /// Gets or sets the first word to read.
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// Gets or sets the number of words to read.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Gets or sets whether only the transponders the select picks take part; the simulated reader always acts on those alone.
        /// </summary>
        public TriState InventoryOnly { get; set; }

        internal override void Execute(ReaderFile reader, List<string> reply)
        {
            ForEachTag(Selected(reader), reply, tag =>
            {
                var bank = tag.Bank(Bank);
                if ((Offset + Length) * 2 > bank.Length)
                {
                    return "EB: " + TransponderBackscatterErrorCode.MemoryOverrun;
                }

                reply.Add("RD: " + SimulatedTag.ToHex(bank.Skip(Offset * 2).Take(Length * 2).ToArray()));
                return null;
            });
        }
    }
}
