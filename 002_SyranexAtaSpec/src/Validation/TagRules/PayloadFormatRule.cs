/*
 * Flags every record whose original content text ends with an asterisk, adding one error per such
 * record with the record type's enum name in the message. GetDisplayText maps record types to
 * readable labels and falls back to the enum name for other types.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.TagRules
{
    public class PayloadFormatRule : ITagValidationRule
    {
        public ITagValidation Validate(TagData tagData)
        {
            var result = new TagValidation(tagData);

            foreach (var recordData in tagData.Records)
            {
                // Records with null or empty original text are skipped, so they can never raise
                // this error.
                if (string.IsNullOrEmpty(recordData.Content.OriginalText))
                    continue;
                if (recordData.Content.OriginalText.EndsWith("*"))
                    result.AddError(
                        recordData,
                        string.Format(Resources.Validation_Tag_PayloadFormatRule_AsteriskAtRecordTerminator, 
                            recordData.Type.ToString()));
            }

            return result;
        }

        private string GetDisplayText(RecordData recordData, TagFormatType tagFormat)
        {
            // The switch is on a nullable type, so a null record matches no case and reaches the
            // final return, which yields null.
            switch (recordData?.Type)
            {
                case RecordType.CurrentData:
                    return "Current Data";
                case RecordType.UserScratchpad:
                    return "User Scratchpad";
                case RecordType.PartHistory:
                    return "Part History";
                case RecordType.Birth:
                    // Birth gets the "Utility" label only for single-record utility tags; in any
                    // other format it breaks out and takes the enum name.
                    if (tagFormat == TagFormatType.SingleRecordUtility)
                        return "Utility";
                    break;
                case RecordType.Lifecycle:
                    return "Lifecycle";
            }

            return recordData?.Type.ToString();
        }
    }
}
