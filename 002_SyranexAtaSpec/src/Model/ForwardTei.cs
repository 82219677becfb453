/*
 * Input transformer that copies an entry whose Tei equals Source into a new entry keyed by Target,
 * and can flag the original entry for removal. CreateFromXml builds it from a ForwardTei element's
 * attributes.
 */
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Model
{
    public class ForwardTei : IInputTransformer
    {
        public ForwardTei(string source, string target, bool excludeSource)
        {
            Source = source ?? throw new System.ArgumentNullException(nameof(source));
            Target = target ?? throw new System.ArgumentNullException(nameof(target));
            ExcludeSource = excludeSource;
        }

        public string Source { get; }
        public string Target { get; }
        public bool ExcludeSource { get; }

        public bool IsApplicableTo(Data.RecordEntry sourceEntry)
        {
            // The null-conditional makes a null entry count as not applicable instead of throwing.
            return sourceEntry?.Tei == Source;
        }

        public bool ShouldSuppress(Data.RecordEntry sourceEntry)
        {
            // Suppression only applies to entries this transformer also matches. Example: with
            // Source "A" and ExcludeSource true, entry A is suppressed and entry B is not.
            return ExcludeSource && IsApplicableTo(sourceEntry);
        }

        public Data.RecordEntry Transform(Data.RecordEntry sourceEntry)
        {
            if(!IsApplicableTo(sourceEntry))
            {
                return null;
            }

            // Only the key changes, and the value is carried over as is.
            return new Data.RecordEntry(Target, sourceEntry.Value);
        }

        public static ForwardTei CreateFromXml(XElement element)
        {
            element.CheckName("ForwardTei");
            var sourceName = element.GetAttributeValue<string>("Source");
            var targetName = element.GetAttributeValue<string>("Target");
            // ExcludeSource is read with the OrDefault helper, unlike Source and Target, which the
            // constructor rejects when null.
            var excludeSource = element.GetAttributeValueOrDefault<bool>("ExcludeSource");

            return new ForwardTei(sourceName, targetName, excludeSource);
        }
    }
}
