/*
 * A runnable tag operation that exposes its state, fault count, result and description.
 */
namespace Syranex.Ata.Spec.Rfid
{
    public interface IRfidAction
    {
        RfidActionState State { get; }
        int FaultCount { get; }
        RfidActionResult Result { get; }
        string Description { get; }

        void Run();
    }
}
