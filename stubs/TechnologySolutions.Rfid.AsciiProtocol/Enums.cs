// Stand-in (stubs/): enums of the stand-in for the reader vendor's ASCII-protocol SDK, as the simulated reader uses them.
namespace TechnologySolutions.Rfid.AsciiProtocol
{
    /// <summary>
    /// The memory banks of a Gen2 transponder, in their Gen2 order.
    /// </summary>
    public enum Databank
    {
        Reserved,
        Epc,
        Tid,
        User
    }

    /// <summary>
    /// A command parameter that may be left unspecified.
    /// </summary>
    public enum TriState
    {
        NotSpecified,
        Yes,
        No
    }

    /// <summary>
    /// The errors a simulated transponder answers a write with.
    /// </summary>
    public enum TransponderBackscatterErrorCode
    {
        /// <summary>
        /// The words lie beyond the end of the bank.
        /// </summary>
        MemoryOverrun,

        /// <summary>
        /// The bank or a USER word is permalocked.
        /// </summary>
        PermaLocked
    }
}
