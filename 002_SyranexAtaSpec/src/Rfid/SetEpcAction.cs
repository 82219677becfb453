/*
 * Wraps a change of a tag's EPC as an action: the tag is addressed by its current EPC data and
 * Client.SetEpc receives the new value.
 */
using Syranex.Ata.Spec.Data;

namespace Syranex.Ata.Spec.Rfid
{
    public class SetEpcAction : RfidActionBase
    {
        private readonly EpcTidData _epcTidData;
        private readonly string _newEpc;

        public SetEpcAction(IRfidClient client, EpcTidData epcTidData, string newEpc)
            : base(client)
        {
            _epcTidData = epcTidData;
            _newEpc = newEpc;
            Description = "Setting Epc";
        }

        protected override void PerformAction(ref RfidActionResult result)
        {
            Client.SetEpc(_epcTidData, _newEpc);
        }

        public override string ToString()
        {
            // Shows both values so a log tells the tag's old identity from its new one.
            return $"Action=SetEpc, OriginalEpc={_epcTidData.Epc}, NewEpc={_newEpc}";
        }
    }
}
