/*
 * Reads a tag's TID bank and turns the raw bytes into TidData. Each call builds read actions for
 * the TID bank starting at word 0 and runs them through the base class. It then joins each
 * action's result data in action order and passes the bytes to a TidSerializer built from the tag
 * profiles given to the constructor. The synchronous Invoke can read a fixed six words, while
 * InvokeAsync always sizes the read from the TID already held in the input.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Rfid;
using Syranex.Ata.Spec.Serialization;
using Syranex.Logging;

namespace Syranex.Ata.Spec.Operations
{
    /// <summary>
    /// Operation for reading a tag's TID bank.
    /// </summary>
    public class ReadTidBank : OperationBase
    {
        /// <summary>
        /// Constructor for the read TID bank operation.
        /// </summary>
        /// <inheritdoc />
        public ReadTidBank(IRfidClient client, IEnumerable<TagProfile> tagProfiles, int faultTolerance = 5,
            ILogManager logManager = null) :
            base(client, faultTolerance, logManager)
        {
            // The serializer gets the tag profiles here, so profile data is only read in the
            // constructor and reused by every call.
            Serializer = new TidSerializer(tagProfiles);
        }

        private TidSerializer Serializer { get; }

        public TidData Invoke(EpcTidData epcTidData, System.Action<RfidActionInfo> callback,
            CancellationToken cancellationToken = default, bool useEpc = false)
        {
            List<IRfidAction> actions;
            if (useEpc)
            {
                // Fixed length of 6 words (12 bytes) from word 0, used when the known TID is not
                // used to size the read.
                actions = ActionHelper.CreateReadActions(Client, epcTidData, Bank.Tid, 0, 6).ToList();
            }
            else
            {
                // Word count is the byte length of the known TID halved, e.g. 12 bytes gives 6
                // words; an odd byte count rounds down.
                actions = ActionHelper
                    .CreateReadActions(Client, epcTidData, Bank.Tid, 0, epcTidData.Tid.AsBytes().Length / 2).ToList();
            }

            // Runs synchronously, so every action has a result before the loop below reads it.
            RunActions(actions, callback, cancellationToken);

            IEnumerable<byte> rawTid = Enumerable.Empty<byte>();
            foreach (var oneReadRfidAction in actions)
            {
                // Each action covers its own slice of the bank, so appending in list order
                // rebuilds the bytes in bank order.
                rawTid = rawTid.Concat(oneReadRfidAction.Result.Data);
            }

            return Serializer.Deserialize(rawTid.ToArray());
        }

        public async Task<TidData> InvokeAsync(EpcTidData epcTidData, System.Action<RfidActionInfo> callback,
            CancellationToken cancellationToken = default)
        {
            // Same sizing as the non-EPC branch of Invoke; there is no fixed-length option here.
            var actions = ActionHelper.CreateReadActions(Client, epcTidData, Bank.Tid, 0, epcTidData.Tid.AsBytes().Length / 2).ToList();

            await RunActionsAsync(actions, callback, cancellationToken);

            IEnumerable<byte> rawTid = Enumerable.Empty<byte>();
            foreach (var oneReadRfidAction in actions)
            {
                rawTid = rawTid.Concat(oneReadRfidAction.Result.Data);
            }

            return Serializer.Deserialize(rawTid.ToArray());
        }
    }
}
