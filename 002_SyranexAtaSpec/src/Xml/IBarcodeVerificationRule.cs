/*
 * Xml-side barcode rule that can write itself out as an XElement.
 */
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public interface IBarcodeVerificationRule
    {
        XElement Serialize();
    }
}
