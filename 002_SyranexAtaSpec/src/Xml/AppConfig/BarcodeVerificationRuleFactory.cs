/*
 * Turns an element into a barcode verification rule by its local name. Only DateComparison is
 * recognized; any other name throws XmlParsingException with the element's line number.
 */
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Exceptions;

namespace Syranex.Ata.Spec.Xml.AppConfig
{
    public static class BarcodeVerificationRuleFactory
    {
        public static IBarcodeVerificationRule DeserializeBarcodeVerificationRule(XElement element)
        {
            if (element.Name.LocalName == "DateComparison")
            {
                return new DateComparison(element);
            }
            throw new XmlParsingException("No way to deserialize: " + element.Name.LocalName, element.GetLineNumber());
        }
    }
}
