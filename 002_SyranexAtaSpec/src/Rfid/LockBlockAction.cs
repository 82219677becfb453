/*
 * Wraps a block-lock request on one tag as an action whose block offset and count go to
 * Client.LockBlocks unchanged.
 */
using Syranex.Ata.Spec.Data;

namespace Syranex.Ata.Spec.Rfid
{
    public class LockBlockAction : RfidActionBase
    {
        private readonly int _blockCount;
        private readonly int _blockOffset;
        private readonly EpcTidData _epcTidData;

        public LockBlockAction(IRfidClient client, EpcTidData epcTidData, int blockOffset, int blockCount)
            : base(client)
        {
            _epcTidData = epcTidData;
            _blockOffset = blockOffset;
            _blockCount = blockCount;
            Description = "Locking Blocks";
        }

        protected override void PerformAction(ref RfidActionResult result)
        {
            Client.LockBlocks(_epcTidData, _blockOffset, _blockCount);
        }

        public override string ToString()
        {
            // X4 prints each value as at least four uppercase hex digits, so a block offset of 10
            // appears as 0x000A.
            return $"Action=LockBlock, Target={_epcTidData.Epc}, BlockOffset=0x{_blockOffset:X4}, BlockCount" +
                   $"=0x{_blockCount:X4}";
        }
    }
}
