/*
 * Wraps a request to lock one memory bank of a tag as a retryable action; RfidActionBase.Run later
 * calls PerformAction while holding a lock on the client.
 */
using System;
using Syranex.Ata.Spec.Data;

namespace Syranex.Ata.Spec.Rfid
{
    public class LockBankAction : RfidActionBase
    {
        private readonly Bank _bank;
        private readonly EpcTidData _epcTidData;

        public LockBankAction(IRfidClient client, EpcTidData epcTidData, Bank bank)
            : base(client)
        {
            _bank = bank;
            _epcTidData = epcTidData;

            // Any Bank value outside the four named members throws here, so a bad bank fails when
            // the action is built rather than when the runner executes it.
            switch (bank)
            {
                case Bank.Epc:
                    Description = "Locking Epc bank";
                    break;
                case Bank.Reserved:
                    Description = "Locking Reserve bank";
                    break;
                case Bank.Tid:
                    Description = "Locking Tid bank";
                    break;
                case Bank.User:
                    Description = "Locking User bank";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(bank), bank, null);
            }
        }

        protected override void PerformAction(ref RfidActionResult result)
        {
            // No result data is set; an RfidException thrown here is caught by Run, which marks
            // the action Faulted.
            Client.LockBank(_epcTidData, _bank);
        }

        public override string ToString()
        {
            return $"Action=LockBank, Target={_epcTidData.Epc}, Bank={_bank}";
        }
    }
}
