/*
 * Validates one raw string value, describes itself, and can copy itself.
 */
namespace Syranex.Ata.Spec.Validation
{
    public interface ITeiValidationRule
    {
        TeiValidation Validate(string value);
        ITeiValidationRule Clone();

        string Description { get; }
    }
}
