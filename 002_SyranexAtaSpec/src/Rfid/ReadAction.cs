/*
 * Wraps one bank read as an action; the bytes the client returns end up in Result.Data once Run
 * succeeds.
 */
using System;
using Syranex.Ata.Spec.Data;

namespace Syranex.Ata.Spec.Rfid
{
    public class ReadAction : RfidActionBase
    {
        private readonly Bank _bank;
        private readonly EpcTidData _epcTidData;
        private readonly int _wordCount;
        private readonly int _wordOffset;

        public ReadAction(IRfidClient client, EpcTidData epcTidData, Bank bank, int wordOffset, int wordCount)
            : base(client)
        {
            _epcTidData = epcTidData;
            _bank = bank;
            _wordOffset = wordOffset;
            _wordCount = wordCount;

            // The base constructor has already rejected a null client; this switch then rejects
            // any Bank value outside the four named members before a read can be attempted.
            switch (bank)
            {
                case Bank.Epc:
                    Description = "Reading Epc Bank";
                    break;
                case Bank.Reserved:
                    Description = "Reading Reserve Bank";
                    break;
                case Bank.Tid:
                    Description = "Reading Tid Bank";
                    break;
                case Bank.User:
                    Description = "Reading User Bank";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(bank), bank, null);
            }
        }

        protected override void PerformAction(ref RfidActionResult result)
        {
            // If Client.Read throws an RfidException, Data is never assigned, and Run stores a
            // result with IsSuccess false and the exception set.
            result.Data = Client.Read(_epcTidData, _bank, _wordOffset, _wordCount);
        }

        public override string ToString()
        {
            // Offset and count are in words; a read of 6 words at word 32 shows WordOffset=0x0020,
            // WordCount=0x0006.
            return
                $"Action=Read, Target={_epcTidData.Epc}, Bank={_bank}, WordOffset=0x{_wordOffset:X4}, WordCount=0x{_wordCount:X4}";
        }
    }
}
