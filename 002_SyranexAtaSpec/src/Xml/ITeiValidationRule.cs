/*
 * Xml-side TEI rule with a settable description and XElement serialization.
 */
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public interface ITeiValidationRule
    {
        string Description { get; set; }
        XElement Serialize();
    }
}
