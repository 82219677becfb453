/*
 * The class is public but its constants are internal, so they are visible only inside this
 * assembly.
 */
namespace Syranex.Ata.Spec.Xml
{
    public static class Markup
    {
        internal const string ValidationRules = "ValidationRules";
        internal const string Condition = "Condition";
        internal const string Format = "Format";
    }
}
