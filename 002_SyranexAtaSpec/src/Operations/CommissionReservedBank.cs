/*
 * Clears the reserved bank by writing zeros over it, with an optional bank lock afterwards. The
 * actions are yielded lazily, so they are created only when the sequence is enumerated.
 */
namespace Syranex.Ata.Spec.Operations
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;

	using Syranex.Ata.Spec.Data;
	using Syranex.Ata.Spec.Rfid;

	public class CommissionReservedBank : OperationBase
	{
		private readonly bool _performLockActions;

		public CommissionReservedBank(IRfidClient client, bool performLockActions = false) : base(client)
		{
			_performLockActions = performLockActions;
		}

		public Task InvokeAsync(EpcTidData epcTidData, int bankSize, Action<RfidActionInfo> rfidCallback,
			CancellationToken cancellationToken)
		{
			var actions = this.BuildActions(epcTidData, bankSize);

			return this.RunActionsAsync(actions, rfidCallback, cancellationToken);
		}

		public IEnumerable<IRfidAction> BuildActions(EpcTidData epcTidData, int bankSize)
		{
			// bankSize is doubled to get the byte count, so a bankSize of 4 writes 8 zero bytes
			// starting at address 0.
			var bytesToWrite = Enumerable.Repeat((byte)0, bankSize * 2).ToArray();
			yield return new WriteAction(Client, epcTidData, Bank.Reserved, 0, bytesToWrite);

			if (_performLockActions)
				yield return new LockBankAction(Client, epcTidData, Bank.Reserved);
		}
	}
}
