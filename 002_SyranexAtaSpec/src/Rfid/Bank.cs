/*
 * Memory banks addressable on a tag; implicit values run from 0 to 3 in declaration order.
 */
namespace Syranex.Ata.Spec.Rfid
{
    public enum Bank
    {
        Epc,
        Reserved,
        Tid,
        User
    }
}
