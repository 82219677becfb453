/*
 * Maps a TableOfContents element to a set of optional header settings: a version string, two byte
 * sizes and five boolean flags. Each property stays null when its attribute is missing. Serialize
 * writes only the properties that have values, since SetAttributeValue with null adds nothing. The
 * attribute order in the output is fixed by Serialize and places IsTimestampIncluded after
 * IsCrcWritten, unlike the property order.
 */
using Syranex.Ata.Spec.Extensions;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class TableOfContents
    {
        public string Version { get; set; }
        public byte? HeaderSize { get; set; }
        public byte? RecordDescriptorSize { get; set; }
        public bool? IsReplacementTag { get; set; }
        public bool? IsTimestampIncluded { get; set; }
        public bool? UseLongPointers { get; set; }
        public bool? IsCrcWritten { get; set; }
        public bool? IsCorrectedTag { get; set; }

        public TableOfContents(XElement tableOfContentsElement = null)
        {
            if (tableOfContentsElement != null)
            {
                Deserialize(tableOfContentsElement);
            }
        }

        private void Deserialize(XElement tableOfContentsElement)
        {
            tableOfContentsElement.CheckName("TableOfContents");

            Version = tableOfContentsElement.GetAttributeValueOrDefault<string>("Version");
            if (tableOfContentsElement.Attribute("HeaderSize") != null)
            {
                // Read only when present, so a missing size stays null; the stored type is byte,
                // so it holds 0 to 255.
                HeaderSize = tableOfContentsElement.GetAttributeValueOrDefault<byte>("HeaderSize");
            }
            if (tableOfContentsElement.Attribute("RecordDescriptorSize") != null)
            {
                RecordDescriptorSize = tableOfContentsElement.GetAttributeValueOrDefault<byte>("RecordDescriptorSize");
            }
            // The explicit bool? conversion of XAttribute yields null for a missing attribute. For
            // a present attribute it parses the text with XmlConvert, which accepts true, false, 1
            // and 0 and throws FormatException for anything else.
            IsReplacementTag = (bool?)tableOfContentsElement.Attribute("IsReplacementTag");
            IsTimestampIncluded = (bool?)tableOfContentsElement.Attribute("IsTimestampIncluded");
            UseLongPointers = (bool?)tableOfContentsElement.Attribute("UseLongPointers");
            IsCrcWritten = (bool?)tableOfContentsElement.Attribute("IsCrcWritten");
            IsCorrectedTag = (bool?)tableOfContentsElement.Attribute("IsCorrectedTag");
        }

        public XElement Serialize()
        {
            var tableOfContentsElement = new XElement("TableOfContents");

            tableOfContentsElement.SetAttributeValue("Version", Version);
            tableOfContentsElement.SetAttributeValue("HeaderSize", HeaderSize);
            tableOfContentsElement.SetAttributeValue("RecordDescriptorSize", RecordDescriptorSize);
            // Booleans are written as lowercase true or false, which the bool? conversions in
            // Deserialize read back.
            tableOfContentsElement.SetAttributeValue("IsReplacementTag", IsReplacementTag);
            tableOfContentsElement.SetAttributeValue("UseLongPointers", UseLongPointers);
            tableOfContentsElement.SetAttributeValue("IsCrcWritten", IsCrcWritten);
            tableOfContentsElement.SetAttributeValue("IsTimestampIncluded", IsTimestampIncluded);
            tableOfContentsElement.SetAttributeValue("IsCorrectedTag", IsCorrectedTag);

            return tableOfContentsElement;
        }
    }
}
