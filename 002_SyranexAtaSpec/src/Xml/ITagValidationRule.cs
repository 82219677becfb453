/*
 * Xml-side tag rule that can only serialize itself to an XElement.
 */
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public interface ITagValidationRule
    {
        XElement Serialize();
    }
}
