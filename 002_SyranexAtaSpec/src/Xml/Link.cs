/*
 * A reference to a TEI, with an optional record type, stored as a Link element. Deserialize reads
 * both attributes, and Serialize writes them back, leaving out any that are null.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class Link
    {
        public string Tei { get; set; }
        public RecordType? RecordType { get; set; }

        public Link(XElement linkElement = null)
        {
            if (linkElement != null)
            {
                Deserialize(linkElement);
            }
        }

        private void Deserialize(XElement linkElement)
        {
            linkElement.CheckName("Link");

            // A missing Tei attribute leaves Tei at the default that GetAttributeValueOrDefault
            // returns for string.
            Tei = linkElement.GetAttributeValueOrDefault<string>("Tei");

            // The record type is parsed only when the attribute exists, so RecordType otherwise
            // stays null.
            if (linkElement.Attribute("RecordType") != null)
            {
                RecordType = linkElement.GetAttributeValue<RecordType>("RecordType");
            }
        }

        public XElement Serialize()
        {
            var result = new XElement("Link");
            result.SetAttributeValue("Tei", Tei);
            // A null RecordType writes no attribute, matching the null that Deserialize leaves
            // when the attribute is absent.
            result.SetAttributeValue("RecordType", RecordType);
            return result;
        }
    }
}
