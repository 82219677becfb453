/*
 * Maps an XML element to the IBarcodeVerificationRule that parses it, chosen by element name.
 * DateComparison is the only recognised name.
 */
using System;
using System.Xml.Linq;
using Syranex.Ata.Spec.Exceptions;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Model
{
    internal static class BarcodeVerificationRuleFactory
    {
        internal static IBarcodeVerificationRule CreateFromXml(XElement element)
        {
            if(element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            switch(element.Name.ToString())
            {
                case "DateComparison":
                    return DateComparison.CreateFromXml(element);
                default:
                    // Any other name throws with the element's line number, so unknown
                    // verification types stop parsing instead of being skipped.
                    throw new XmlParsingException($"Invalid element in BarcodeVerifications: {element.Name}", element.GetLineNumber());
            }
        }
    }
}
