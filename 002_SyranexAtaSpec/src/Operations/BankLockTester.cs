/*
 * Tells whether a tag bank is write-locked by trying a harmless write and treating an
 * RfidException as a lock. The TID and reserved probes read data and write the same bytes back.
 * The EPC probe sets the EPC to its current value. Each probe runs synchronously, with no callback
 * and without cancellation.
 */
namespace Syranex.Ata.Spec.Operations
{
	using System.Linq;
	using System.Threading;

	using Syranex.Ata.Spec.Data;
	using Syranex.Ata.Spec.Exceptions;
	using Syranex.Ata.Spec.Rfid;

	public class BankLockTester : OperationBase
	{
		public BankLockTester(IRfidClient client) : base(client)
		{
		}

		public bool IsTidLocked(EpcTidData epcTidData)
		{
			try
			{
				// Reads one unit at address 0 and writes it back unchanged, so a successful probe
				// leaves the TID as it was.
				var readAction = new ReadAction(this.Client, epcTidData, Bank.Tid, 0, 1);
				this.RunActions(new[] { readAction }, null, CancellationToken.None);

				var writeAction = new WriteAction(this.Client, epcTidData, Bank.Tid, 0, readAction.Result.Data);
				this.RunActions(new[] { writeAction }, null, CancellationToken.None);

				return false;
			}
			catch (RfidException)
			{
				// Ignore.
			}

			return true;
		}

		public bool IsEpcLocked(EpcTidData epcTidData)
		{
			// Rewrites the EPC with the value the tag already has, so success changes nothing.
			var action = new SetEpcAction(this.Client, epcTidData, epcTidData.Epc);
			try
			{
				this.RunActions(new[] { action }, null, CancellationToken.None);

				return false;
			}
			catch (RfidException)
			{
				// Ignore.
			}

			return true;
		}

		public bool IsReserveLocked(EpcTidData epcTidData)
		{
			try
			{
				// Reads the kill and access passwords and writes the same data back, so the probe
				// leaves the passwords unchanged when it succeeds.
				var readAction = new ReadAction(this.Client, epcTidData, Bank.Reserved, 0, 4);
				this.RunActions(new[] { readAction }, null, CancellationToken.None);

				var writeAction = new WriteAction(this.Client, epcTidData, Bank.Reserved, 0, readAction.Result.Data);
				this.RunActions(new[] { writeAction }, null, CancellationToken.None);

				return false;
			}
			catch (RfidException)
			{
				// Ignore.
			}

			return true;
		}
	}
}
