/*
 * Checks that a tag's table of contents and its birth record agree on whether the tag is a
 * corrected tag. The constructor rejects a null spec and single-record utility specs. Validate
 * finds the first Birth record and compares its descriptor's corrected flag with the
 * table-of-contents flag. If the flags differ, it attaches one error to that record. A tag without
 * a Birth record gets a result with no errors.
 */
using System;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Validation;

namespace Syranex.Ata.Spec.Validation.TagRules
{
    public class CorrectedTagMatchRule : ITagValidationRule
    {
        public CorrectedTagMatchRule(Tag tagSpec)
        {
            if (tagSpec == null)
                throw new ArgumentNullException(nameof(tagSpec));
            // Utility-format specs are refused when the rule is built, so the rule can only be
            // created for other formats.
            if (tagSpec.Format == TagFormatType.SingleRecordUtility)
                throw new ArgumentException($"Can't apply CorrectedTagMatchRule " +
                    $"to a tag of type {tagSpec.Format}", nameof(tagSpec));
        }

        public ITagValidation Validate(TagData tag)
        {
            TagValidation result = new TagValidation(tag);

            // Only the first Birth record is compared; any later Birth records are ignored.
            var birthRecord = tag.Records.FirstOrDefault(x => x.Type == RecordType.Birth);
            if (birthRecord == null)
                return result;

            bool tocCorrectedTagFlag = tag.TableOfContents.IsCorrectedTag;
            bool brCorrectedTagFlag = birthRecord.Descriptor.IsCorrectedBirthRecord;

            // Example: a table-of-contents flag of true and a birth-record flag of false give one
            // error whose message shows both values.
            if (tocCorrectedTagFlag != brCorrectedTagFlag)
            {
                result.AddError(
                    birthRecord,
                    $"Mismatched Corrected Tag flag bits.  Table of contents flag is:{tocCorrectedTagFlag}.  Birth Record flag is:{brCorrectedTagFlag}");
            }

            return result;
        }
    }
}
