/*
 * Builds the log row for a lifecycle update: the action name plus the first lifecycle record's
 * entries joined by the TEI delimiter, or an empty cell if there is none.
 */
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;

// ReSharper disable once CheckNamespace
namespace Syranex.Ata.Spec.Logging
{
	public class UpdateLifecycleRecordLoggingAction : AtaLoggingActionBase
	{
		public UpdateLifecycleRecordLoggingAction(TagData tagData, TidData tidInfo)
			  : base(tagData)
		{
			// Replaces the tag data's TID, so the row's mask designer and model columns come from
			// tidInfo.
			TagData.Tid = tidInfo;
		}

		protected override Dictionary<string, string> GenerateLoggingDictionary()
		{
			var logginDictionary = base.GenerateLoggingDictionary();

			logginDictionary.Add(ActionHeader, "Update Lifecycle Record");

			var lifecycleRecordData = TagData.Records.FirstOrDefault(x => x.Type == RecordType.Lifecycle);

			logginDictionary.Add(LifecycleRecordHeader, RecordToString(lifecycleRecordData));

			return logginDictionary;
		}
	}
}
