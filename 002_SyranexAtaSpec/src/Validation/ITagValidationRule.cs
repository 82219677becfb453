/*
 * Single-method rule that validates a whole tag into an ITagValidation.
 */
using Syranex.Ata.Spec.Data;

namespace Syranex.Ata.Spec.Validation
{
    public interface ITagValidationRule
    {
        ITagValidation Validate(TagData tag);
    }
}
