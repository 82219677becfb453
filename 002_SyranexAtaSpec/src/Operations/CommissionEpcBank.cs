/*
 * Builds the actions that give a tag a new EPC and, if asked, then lock the EPC bank. The actions
 * are produced lazily as the sequence is enumerated.
 */
namespace Syranex.Ata.Spec.Operations
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;

	using Syranex.Ata.Spec.Data;
	using Syranex.Ata.Spec.Extensions;
	using Syranex.Ata.Spec.Rfid;
    public class CommissionEpcBank : OperationBase
	{
		private readonly bool _lockBank;

		public CommissionEpcBank(IRfidClient client, bool lockBank = false) : base(client)
		{
			this._lockBank = lockBank;
		}

		public IEnumerable<IRfidAction> BuildActions(EpcTidData epcTidData, EpcData newEpc)
		{
			var newEpcHex = newEpc.AsHexString();

			yield return new SetEpcAction(Client, epcTidData, newEpcHex);

			if (_lockBank)
				yield return new LockBankAction(Client, new EpcTidData { Epc = newEpcHex, Tid = epcTidData.Tid }, Bank.Epc);
		}

		public Task InvokeAsync(EpcTidData epcTidData, EpcData newEpc, Action<RfidActionInfo> callback = null,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			var actions = this.BuildActions(epcTidData, newEpc);

			return RunActionsAsync(actions, callback, cancellationToken);
		}
	}
}
