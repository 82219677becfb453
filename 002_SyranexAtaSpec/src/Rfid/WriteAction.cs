/*
 * Wraps one bank write as an action holding its own byte copy and a word address; ActionHelper
 * builds one per chunk, passing the base offset plus half the chunk's starting byte index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Syranex.Ata.Spec.Data;

namespace Syranex.Ata.Spec.Rfid
{
    public class WriteAction : RfidActionBase
    {
        private readonly Bank _bank;
        private readonly byte[] _data;
        private readonly EpcTidData _epcTidData;
        private readonly int _wordOffset;

        public WriteAction(
            IRfidClient client,
            EpcTidData epcTidData,
            Bank bank,
            int wordOffset,
            IEnumerable<byte> data)
            : base(client)
        {
            _epcTidData = epcTidData;
            _bank = bank;
            _wordOffset = wordOffset;
            // ToArray evaluates the sequence now into a new array, so a lazy Skip/Take chunk is
            // read once and later changes to the caller's bytes do not alter what is written.
            _data = data.ToArray();

            switch (bank)
            {
                case Bank.Epc:
                    Description = "Writing Epc bank";
                    break;
                case Bank.Reserved:
                    Description = "Writing Reserve bank";
                    break;
                case Bank.Tid:
                    Description = "Writing Tid bank";
                    break;
                case Bank.User:
                    Description = "Writing User bank";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(bank), bank, null);
            }
        }

        protected override void PerformAction(ref RfidActionResult result)
        {
            // _wordOffset counts two-byte words while _data counts bytes; a chunk starting at byte
            // 4 with a base offset of 4 words is written at word 6.
            Client.Write(_epcTidData, _bank, _wordOffset, _data);
        }

        public override string ToString()
        {
            string GetDataString()
            {
                // Each byte becomes two uppercase hex digits with no separator, so bytes 0x0A,
                // 0xFF print as 0AFF and empty data prints nothing.
                return string.Join("", _data.Select(b => b.ToString("X2")));
            }

            return $"Action=Write, Target={_epcTidData.Epc}, Bank={_bank}, WordOffset=0x{_wordOffset:X4}, Data={GetDataString()}";
        }
    }
}
