/*
 * Flags record types that appear more than once in a tag, ignoring the excluded types. Records are
 * grouped by type and every record in a group of two or more gets the duplicate error, so in types
 * A, B, A both A records are flagged and B is not. Null exclusions throw, and the list is copied
 * read-only.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syranex.Ata.Spec.Validation.TagRules
{
    public class UniqueRecordRule : ITagValidationRule
    {
        public IReadOnlyList<Data.RecordType> Exclusions { get; }

        public UniqueRecordRule(IEnumerable<Data.RecordType> exclusions)
        {
            if (exclusions == null) { throw new ArgumentNullException(nameof(exclusions)); }
            Exclusions = new ReadOnlyCollection<Data.RecordType>(exclusions.ToList());
        }

        public ITagValidation Validate(Data.TagData tagData)
        {
            var result = new TagValidation(tagData);
            var errors = tagData.Records
                                .Where(record => !Exclusions.Contains(record.Type))
                                .GroupBy(record => record.Type)
                                .Where(typeGroup => typeGroup.Count() > 1)
                                .SelectMany(typeGroup => typeGroup);
            foreach (var recordData in errors)
            {
                result.AddError(recordData, Properties.Resources.Validation_Tag_UniqueRecordRule_DuplicateError);
            }
            return result;
        }
    }
}
