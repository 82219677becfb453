/*
 * Commissions a whole tag by chaining the EPC, reserved bank and user bank operations into a
 * single action sequence. The same lock setting is passed to all three. The EPC actions come first
 * and address the tag by its current EPC. The reserved and user bank actions then address it by
 * the new EPC taken from TagData. The async and sync entry points build the same actions and
 * differ only in how they run them.
 */
namespace Syranex.Ata.Spec.Operations
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;

	using Syranex.Ata.Spec.Data;
	using Syranex.Ata.Spec.Extensions;
	using Syranex.Ata.Spec.Logging;
	using Syranex.Ata.Spec.Model;
	using Syranex.Ata.Spec.Rfid;
	using Syranex.Logging;

	public class CommissionTagOperation : OperationBase
	{
		private readonly bool _applyLocks;

		public CommissionTagOperation(IRfidClient client, bool applyLocks, int faultTolerance = 0, ILogManager logManager = null)
				: base(client, faultTolerance, logManager)
		{
			this._applyLocks = applyLocks;
		}

		public async Task InvokeAsync(EpcTidData epcTidData, TagData data, TagProfile tagProfile, Action<RfidActionInfo> callback = null,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			this.Log.Debug("CommissionTagOperation started.");

			var actions = this.BuildActions(epcTidData, data, tagProfile);

			await this.RunActionsAsync(actions, callback, cancellationToken);

			this.Log.Debug("CommissionTagOperation completed.");
		}

		public void Invoke(EpcTidData epcTidData, TagData data, TagProfile tagProfile, Action<RfidActionInfo> callback = null)
		{
			this.Log.Debug("CommissionTagOperation started.");

			var actions = this.BuildActions(epcTidData, data, tagProfile);

			// The lazy sequence is turned into a list before the synchronous run.
			var actionList = actions.ToList();
			this.RunActions(actionList, callback, CancellationToken.None);

			this.Log.Debug("CommissionTagOperation completed.");
		}

		private IEnumerable<IRfidAction> BuildActions(EpcTidData epcTidData, TagData data, TagProfile tagProfile)
		{
			// Once the EPC actions have run, the tag answers to data.Epc, so every action after
			// them must use this identifier together with the original TID.
			var epcTidDataWithTagEpc = new EpcTidData
										{
											Epc = data.Epc.AsHexString(),
											Tid = epcTidData.Tid
										};

			var epcBankOperation = new CommissionEpcBank(Client, this._applyLocks);
			// Uses the caller's epcTidData because the tag still has its old EPC when this first
			// action runs.
			var epcActions = epcBankOperation.BuildActions(epcTidData, data.Epc);

			var reservedBankOperation = new CommissionReservedBank(Client, this._applyLocks);
			var reservedActions = reservedBankOperation.BuildActions(epcTidDataWithTagEpc, tagProfile.ReservedBankSize);

			var userBankOperation = new CommissionUserBank(Client, this._applyLocks);
			var userBankActions = userBankOperation.BuildRfidActions(epcTidDataWithTagEpc, data, tagProfile);

			// The EPC actions are placed first, since the later actions depend on the tag already
			// having its new EPC.
			return epcActions.Concat(reservedActions)
							.Concat(userBankActions);
		}
	}
}
