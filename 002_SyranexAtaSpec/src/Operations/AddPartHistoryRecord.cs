/*
 * Appends a part history record to a tag and, in the same run, rewrites the tag's current data
 * record. The caller must have already added the new part history record as the last entry of
 * tagData.Records. The caller must also give the tag profile that fixes block size and locking.
 * Both action lists are built before anything is sent to the tag, then run as one sequence.
 */
namespace Syranex.Ata.Spec.Operations
{
	using System;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;

	using Syranex.Ata.Spec.Data;
	using Syranex.Ata.Spec.Extensions;
	using Syranex.Ata.Spec.Model;
	using Syranex.Ata.Spec.Rfid;
	using Syranex.Ata.Spec.Utilities;

	public class AddPartHistoryRecord : OperationBase
	{
		private readonly bool _applyLocks;

		public AddPartHistoryRecord(IRfidClient client, bool applyLocks) : base(client)
		{
			_applyLocks = applyLocks;
		}

		public async Task InvokeAsync(TagData tagData, TagProfile profile, Action<RfidActionInfo> callback, CancellationToken cancellationToken)
		{
			if (tagData == null)
				throw new ArgumentNullException(nameof(tagData));
			if (profile == null)
				throw new ArgumentNullException(nameof(profile));

			// The new record is taken to be the last one, so an empty record list or a last record
			// of another type is rejected before any action is built.
			var lastRecord = tagData.Records.LastOrDefault() ?? throw new ArgumentException("Tag doesn't contain any records.", nameof(tagData));
			if (lastRecord.Type != RecordType.PartHistory)
				throw new ArgumentException("Last record in tag isn't a part history record.", nameof(tagData));

			var currentDataRecord = tagData.Records.FirstOrDefault(r => r.Type == RecordType.CurrentData)
			                        ?? throw new ArgumentException("Tag doesn't contain a current data record.", nameof(tagData));

			var updateRecord = new UpdateRecord(this.Client);
			var addRecord = new AddRecord(this.Client, _applyLocks);

			// The current data record's actions are placed first, so the tag receives the current
			// data update before the part history record is added.
			var currentDataRecordActions = updateRecord.BuildActions(tagData, currentDataRecord);
			// AddRecord.BuildActions changes tagData right away: it sets the record count,
			// timestamp, size, address and CRCs for the record at Count - 1.
			var partHistoryRecordActions = addRecord.BuildActions(tagData, profile, tagData.Records.Count - 1);

			await RunActionsAsync(currentDataRecordActions.Concat(partHistoryRecordActions), callback, cancellationToken);
		}
	}
}
