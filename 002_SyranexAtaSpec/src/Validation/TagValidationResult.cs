/*
 * Gathers tag-level validations and per-record results into one object whose HasErrors is true
 * when any single entry has an error.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Ata.Spec.Validation
{
    public class TagValidationResult
    {
        public TagValidationResult(IEnumerable<ITagValidation> tagValidations = null, IEnumerable<RecordValidationResult> recordValidationResults = null)
        {
            // Both inputs are copied into new lists, and a null argument becomes an empty list, so
            // neither property is ever null.
            TagValidations = tagValidations?.ToList() ?? new List<ITagValidation>();
            RecordValidationResults = recordValidationResults?.ToList() ?? new List<RecordValidationResult>();
        }

        public IList<ITagValidation> TagValidations { get; }

        public IList<RecordValidationResult> RecordValidationResults { get; }

        /// <summary>
        /// With both lists empty this is false.
        /// </summary>
        public bool HasErrors =>
            TagValidations.Any(tagValidation => tagValidation.HasError)
            || RecordValidationResults.Any(validationResult => validationResult.HasErrors);
    }
}
