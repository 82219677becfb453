/*
 * Builds the log row for tag initialization: the action name plus the birth, current data and
 * lifecycle records, each written as "Tei Value" pairs joined by the TEI delimiter. Part history
 * and scratchpad cells stay empty.
 */
using System.Collections.Generic;
using Syranex.Ata.Spec.Data;


// ReSharper disable once CheckNamespace
namespace Syranex.Ata.Spec.Logging
{
	public class WriteTagAtaLoggingAction : AtaLoggingActionBase
	{
		public WriteTagAtaLoggingAction(TagData tagData, TidData tidInfo)
			  : base(tagData)
		{
			// The TID is replaced before logging, so the mask designer ID and model number columns
			// come from tidInfo.
			TagData.Tid = tidInfo;
		}

		protected override Dictionary<string, string> GenerateLoggingDictionary()
		{
			var logginDictionary = base.GenerateLoggingDictionary();

			logginDictionary.Add(ActionHeader, "Initializatzion");

			foreach (var recordData in TagData.Records)
			{
				if (recordData.Type == RecordType.Birth)
				{
					logginDictionary.Add(BirthRecordHeader, RecordToString(recordData));
				}

				if (recordData.Type == RecordType.CurrentData)
				{
					logginDictionary.Add(CurrentDataRecordHeader, RecordToString(recordData));
				}

				if (recordData.Type == RecordType.Lifecycle)
				{
					logginDictionary.Add(LifecycleRecordHeader, RecordToString(recordData));
				}
			}

			return logginDictionary;
		}
	}
}
