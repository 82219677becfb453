/*
 * Builds the log row for adding a scratchpad entry. It extends the base row (time, EPC, TID
 * fields) with the action name and the first user scratchpad record, written as at most its last
 * three entries.
 */
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;

// ReSharper disable once CheckNamespace
namespace Syranex.Ata.Spec.Logging
{
	public class AddScratchpadEntryLoggingAction : AtaLoggingActionBase
	{
		public AddScratchpadEntryLoggingAction(TagData tagData, TidData tidInfo)
			  : base(tagData)
		{
			TagData.Tid = tidInfo;
		}

		protected override Dictionary<string, string> GenerateLoggingDictionary()
		{
			var logginDictionary = base.GenerateLoggingDictionary();

			logginDictionary.Add(ActionHeader, "Add Scratchpad Entry");

			var userScratchpadRecordData = TagData.Records.FirstOrDefault(x => x.Type == RecordType.UserScratchpad);
			logginDictionary.Add(UserScratchpadRecordHeader, ScratchpadRecordToString(userScratchpadRecordData));

			return logginDictionary;
		}
	}
}
