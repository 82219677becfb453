/*
 * Tag reader abstraction in which every operation targets a tag identified by EpcTidData and
 * addresses memory in words within a bank. It also publishes per-call limits for reads, writes and
 * block locks.
 */
using Syranex.Ata.Spec.Data;

namespace Syranex.Ata.Spec.Rfid
{
    public interface IRfidClient
    {
        int MaxWordsPerRead { get; }
        int MaxWordsPerWrite { get; }
        int MaxBlocksPerLock { get; }

        void SetEpc(EpcTidData epcTidData, string newEpc);
        byte[] Read(EpcTidData epcTidData, Bank bank, int wordOffset, int wordCount);
        void Write(EpcTidData epcTidData, Bank bank, int wordOffset, byte[] data);

        void LockBank(EpcTidData epcTidData, Bank bank);
        void LockBlocks(EpcTidData epcTidData, int blockOffset, int blockCount);
    }
}
