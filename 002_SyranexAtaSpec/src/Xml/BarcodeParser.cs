/*
 * Carries the five string attributes of a BarcodeParser element (Name, Major, Minor, Header and
 * Trailer) and converts them to and from XML.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Xml.Linq;
    using Syranex.Ata.Spec.Extensions;

    public class BarcodeParser
    {
        public string Name { get; set; }
        public string Minor { get; set; }
        public string Major { get; set; }
        public string Header { get; set; }
        public string Trailer { get; set; }

        public BarcodeParser(XElement barcodeParserElement = null)
        {
            if (barcodeParserElement != null)
            {
                Deserialize(barcodeParserElement);
            }
        }

        private void Deserialize(XElement barcodeParserElement)
        {
            barcodeParserElement.CheckName("BarcodeParser");
            // Each attribute is read on its own by name, so the order of attributes in the source
            // element does not matter.
            Minor = barcodeParserElement.GetAttributeValueOrDefault<string>("Minor");
            Major = barcodeParserElement.GetAttributeValueOrDefault<string>("Major");
            Name = barcodeParserElement.GetAttributeValueOrDefault<string>("Name");
            Trailer = barcodeParserElement.GetAttributeValueOrDefault<string>("Trailer");
            Header = barcodeParserElement.GetAttributeValueOrDefault<string>("Header");
        }

        public XElement Serialize()
        {
            XElement barcodeParserElement = new XElement("BarcodeParser");
            // A null property is dropped by SetAttributeValue, so only set values reach the
            // output, in the order Name, Major, Minor, Header, Trailer.
            barcodeParserElement.SetAttributeValue("Name", Name);
            barcodeParserElement.SetAttributeValue("Major", Major);
            barcodeParserElement.SetAttributeValue("Minor", Minor);
            barcodeParserElement.SetAttributeValue("Header", Header);
            barcodeParserElement.SetAttributeValue("Trailer", Trailer);
            return barcodeParserElement;
        }
    }
}
