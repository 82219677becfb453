/*
 * Holds one Code/Replace string pair read from, and written back to, the attributes of an
 * AsciiReplacement element.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Xml.Linq;
    using Extensions;

    public class AsciiReplacement
    {
        public string Code { get; set; }
        public string Replace { get; set; }

        public AsciiReplacement(XElement asciiReplacementElement = null)
        {
            if (asciiReplacementElement != null)
            {
                Deserialize(asciiReplacementElement);
            }
        }

        private void Deserialize(XElement asciiReplacementElement)
        {
            asciiReplacementElement.CheckName("AsciiReplacement");
            Code = asciiReplacementElement.GetAttributeValueOrDefault<string>("Code");
            Replace = asciiReplacementElement.GetAttributeValueOrDefault<string>("Replace");
        }

        public XElement Serialize()
        {
            XElement asciiReplacementElement = new XElement("AsciiReplacement");
            // Attributes are written in the opposite order from the reads, which makes no
            // difference because XML attribute order carries no meaning; a null property makes
            // SetAttributeValue leave that attribute out.
            asciiReplacementElement.SetAttributeValue("Replace", Replace);
            asciiReplacementElement.SetAttributeValue("Code", Code);
            return asciiReplacementElement;
        }
    }
}
