/*
 * Reports each configured record type that has no matching record in the tag. Since no real record
 * exists to attach the error to, each error goes on a placeholder record of the missing type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.TagRules
{
    public class RequireRecordRule : ITagValidationRule
    {
        private readonly IList<RecordType> _recordTypes;

        public RequireRecordRule(IEnumerable<RecordType> recordTypes)
        {
            // The types are copied into a new list here, so later changes to the caller's sequence
            // have no effect; null throws.
            _recordTypes = recordTypes?.ToList() ?? throw new ArgumentNullException(nameof(recordTypes));
        }

        public IEnumerable<RecordType> RecordTypes => _recordTypes.AsEnumerable();

        ITagValidation ITagValidationRule.Validate(TagData tagData)
        {
            var result = new TagValidation(tagData);
            // A type listed twice raises two errors, and a tag with no records gets an error for
            // every listed type.
            foreach (var recordType in _recordTypes)
            {
                if (tagData.Records.All(x => x.Type != recordType))
                    result.AddError(CreateDummyRecord(recordType), Resources.Validation_Tag_RequireRecordRule_MissingRequiredRecordError);
            }
            return result;
        }

        /// <summary>
        /// The nested initializer without new sets RecordType on the Descriptor the new RecordData
        /// already holds.
        /// </summary>
        private RecordData CreateDummyRecord(RecordType type) => new RecordData
        {
            Descriptor =
            {
                RecordType = type
            },
            Type = type,
        };
    }
}
