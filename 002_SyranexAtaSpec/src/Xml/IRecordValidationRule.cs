/*
 * Xml-side record rule whose only member serializes it to an XElement.
 */
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public interface IRecordValidationRule
    {
        XElement Serialize();
    }
}
