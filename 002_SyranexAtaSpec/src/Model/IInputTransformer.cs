/*
 * Per-entry input rewrite that tests applicability, decides suppression, or produces a transformed
 * RecordEntry.
 */
using Syranex.Ata.Spec.Data;

namespace Syranex.Ata.Spec.Model
{
    public interface IInputTransformer
    {
        bool IsApplicableTo(RecordEntry sourceEntry);
        bool ShouldSuppress(RecordEntry sourceEntry);
        RecordEntry Transform(RecordEntry sourceEntry);
    }
}
