/*
 * Collects the AsciiReplacement pairs listed under a Replacements element, and is the type
 * BarcodeParsers uses for its Replacements section.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Extensions;

    public class Replacements : List<AsciiReplacement>
    {
        public Replacements(XElement replacementsElement = null)
        {
            if (replacementsElement != null)
            {
                Deserialize(replacementsElement);
            }
        }

        private void Deserialize(XElement replacementsElement)
        {
            replacementsElement.CheckName("Replacements");
            // Children other than AsciiReplacement are ignored. The rest become entries in
            // document order, which is also the order in which Serialize writes them back.
            List<XElement> asciiReplacementElements = replacementsElement.Elements("AsciiReplacement").ToList();
            if (!asciiReplacementElements.Any())
            {
                return;
            }
            foreach (XElement asciiReplacementElement in asciiReplacementElements)
            {
                Add(new AsciiReplacement(asciiReplacementElement));
            }
        }

        public XElement Serialize()
        {
            // A list with no entries gives an empty Replacements element rather than none; the
            // parent leaves the section out only when the property itself is null.
            XElement replacementsElement = new XElement("Replacements");
            foreach (AsciiReplacement replacement in this)
            {
                replacementsElement.Add(replacement.Serialize());
            }
            return replacementsElement;
        }
    }
}
