/*
 * Internal string keys grouped by the model type they belong to, with Id and Condition shared at
 * the top level. Being const, they are compiled into every place that uses them within the
 * assembly.
 */
namespace Syranex.Ata.Spec.Model
{
    internal static class Markup
    {
        internal const string Id = "Id";

        internal static class AtaModel
        {
            /// <summary>
            /// ValidationRules and Condition use the same text as the Xml Markup constants of those
            /// names.
            /// </summary>
            internal const string ValidationRules = "ValidationRules";
            internal const string OptionCollections = "OptionCollections";
            internal const string TeiSources = "TeiSources";
        }
        internal static class Workflow
        {
            internal const string AtaSpecId = "AtaSpecId";
            internal const string TagProfileId = "TagProfileId";
        }
        internal static class AtaSpec
        {
            internal const string TeiSource = "TeiSource";
        }
        internal static class ApplicationConfiguration
        {
            internal const string Replacements = "Replacements";
            internal const string InputTransforms = "InputTransforms";
        }
        internal static class TagProfile
        {
            /// <summary>
            /// Same text as TeiRule.Ref; only the nesting keeps the two apart.
            /// </summary>
            internal const string Ref = "Ref";
            internal const string Format = "Format";
        }

        internal static class AllowableValueRule
        {
            internal const string OptionCollectionRef = "OptionCollectionRef";
        }

        internal const string Condition = "Condition";

        internal static class RegexRule
        {
            internal const string Pattern = "Pattern";
        }

        internal static class TeiRule
        {
            internal const string Ref = "Ref";
        }
    }
}
