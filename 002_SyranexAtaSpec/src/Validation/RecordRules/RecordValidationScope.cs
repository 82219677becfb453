/*
 * Two record validation scopes, Body and ELP, with implicit values 0 and 1.
 */
namespace Syranex.Ata.Spec.Validation.RecordRules
{
    public enum RecordValidationScope
    {
        Body,
        ELP
    }
}
