/*
 * Lifecycle of an action: not run, then running, then completed or faulted.
 */
namespace Syranex.Ata.Spec.Rfid
{
    public enum RfidActionState
    {
        NotRun,
        Running,
        Completed,
        Faulted
    }
}
