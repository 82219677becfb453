/*
 * A list of TagFormatType values stored as the text of Format child elements inside a
 * SupportedFormats element.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Data;
    using Extensions;

    public class SupportedFormats : List<TagFormatType>
    {
        public SupportedFormats(XElement supportedFormatsElement = null)
        {
            if (supportedFormatsElement != null)
            {
                Deserialize(supportedFormatsElement);
            }
        }

        private void Deserialize(XElement supportedFormatsElement)
        {
            supportedFormatsElement.CheckName("SupportedFormats");
            foreach (XElement formatElement in supportedFormatsElement.Elements("Format"))
            {
                // The text of each Format element is converted to TagFormatType by the GetValue
                // extension; duplicates are kept as separate entries.
                Add(formatElement.GetValue<TagFormatType>());
            }
        }

        public XElement Serialize()
        {
            XElement supportedFormatsElement = new XElement("SupportedFormats");
            foreach (TagFormatType tagFormatType in this)
            {
                XElement formatElement = new XElement("Format");
                // Output uses ToString of each value as the element text, so reading it back
                // depends on GetValue accepting that same text.
                formatElement.Value = tagFormatType.ToString();
                supportedFormatsElement.Add(formatElement);
            }
            return supportedFormatsElement;
        }
    }
}
