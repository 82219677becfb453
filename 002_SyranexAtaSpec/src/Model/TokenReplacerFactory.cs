/*
 * Creates an ITokenReplacer from an XML element, chosen by the element's name. AsciiReplacement is
 * the only recognised name.
 */
using System;
using System.Xml.Linq;
using Syranex.Ata.Spec.Exceptions;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Model
{
    internal static class TokenReplacerFactory
    {
        internal static ITokenReplacer CreateFromXml(XElement element)
        {
            if(element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            switch(element.Name.ToString())
            {
                case "AsciiReplacement":
                    return AsciiReplacement.CreateFromXml(element);
                default:
                    // Unknown names throw XmlParsingException with the element's line number
                    // instead of returning null.
                    throw new XmlParsingException($"Unknown token replacer type {element.Name}", element.GetLineNumber());
            }
        }
    }
}
