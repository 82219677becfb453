/*
 * Represents a BarcodeParsers element: a list of BarcodeParser entries that also carries optional
 * Replacements and InputTransforms sections. Deserialize fills the two sections first and then
 * adds one parser for each BarcodeParser child. Serialize writes the sections before the parsers,
 * so the output places them ahead of the parser list whatever their order in the input was.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Extensions;

    public class BarcodeParsers : List<BarcodeParser>
    {
        public Replacements Replacements { get; set; }
        public InputTransforms InputTransforms { get; set; }

        public BarcodeParsers(XElement barcodeParsersElement = null)
        {
            if (barcodeParsersElement != null)
            {
                Deserialize(barcodeParsersElement);
            }
        }

        private void Deserialize(XElement barcodeParsers)
        {
            barcodeParsers.CheckName("BarcodeParsers");
            XElement replacementsElement = barcodeParsers.Element("Replacements");
            if (replacementsElement != null)
            {
                Replacements = new Replacements(replacementsElement);
            }
            XElement inputTransformsElement = barcodeParsers.Element("InputTransforms");
            if (inputTransformsElement != null)
            {
                InputTransforms = new InputTransforms(inputTransformsElement);
            }
            // The early return comes after both sections are assigned, so a BarcodeParsers element
            // that has replacements or transforms but no parsers still loads those sections.
            List<XElement> barcodeParsersElements = barcodeParsers.Elements("BarcodeParser").ToList();
            if (!barcodeParsersElements.Any())
            {
                return;
            }
            foreach (XElement barcodeParserElement in barcodeParsersElements)
            {
                Add(new BarcodeParser(barcodeParserElement));
            }
        }

        public XElement Serialize()
        {
            XElement barcodeParsersElement = new XElement("BarcodeParsers");
            // A null section yields null, which Add ignores, so a missing section is not written.
            barcodeParsersElement.Add(Replacements?.Serialize());
            barcodeParsersElement.Add(InputTransforms?.Serialize());
            foreach (BarcodeParser barcodeParser in this)
            {
                barcodeParsersElement.Add(barcodeParser.Serialize());
            }
            return barcodeParsersElement;
        }
    }
}
