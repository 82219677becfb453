using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;


// ReSharper disable once CheckNamespace
namespace Syranex.Ata.Spec.Logging
{
	/// <summary>
	/// Logging action for adding a part history record, written as a mobile-layout row with the
	/// last part history record and the first current data record.
	/// </summary>
	public class AddPartHistoryRecordLoggingAction : AtaLoggingActionBase
	{
		public AddPartHistoryRecordLoggingAction(TagData tagData, TidData tidInfo)
			  : base(tagData)
		{
			// The base dictionary reads Tid, so it must be set before ToString is called.
			TagData.Tid = tidInfo;
		}

		protected override Dictionary<string, string> GenerateLoggingDictionary()
		{
			var logginDictionary = base.GenerateLoggingDictionary();

			logginDictionary.Add(ActionHeader, "Add History Record");

			// Grab the last Part History Record
			var partHistoryRecordData = TagData.Records.LastOrDefault(x => x.Type == RecordType.PartHistory);
			// LastOrDefault is used because a tag can hold several part history records and the
			// newest one sits last. If there is none, RecordToString gives an empty cell.
			logginDictionary.Add(PartHistoryRecordHeader, RecordToString(partHistoryRecordData));

			// Grab the first Current Data Record
			var currentDataRecordData = TagData.Records.FirstOrDefault(x => x.Type == RecordType.CurrentData);
			logginDictionary.Add(CurrentDataRecordHeader, RecordToString(currentDataRecordData));

			return logginDictionary;
		}
	}
}
