/*
 * Holds an optional record type and a list of Tei names for a RecordTeiRemove element, where the
 * names travel in one comma-separated Teis attribute that is split on read and joined on write.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class RecordTeiRemove
    {
        public RecordType? RecordType { get; set; }
        public List<string> Teis { get; set; }

        public RecordTeiRemove(XElement recordTeiRemoveElement = null)
        {
            Teis = new List<string>();

            if (recordTeiRemoveElement != null)
            {
                Deserialize(recordTeiRemoveElement);
            }
        }

        private void Deserialize(XElement recordTeiRemoveElement)
        {
            recordTeiRemoveElement.CheckName("RecordTeiRemove");

            if (recordTeiRemoveElement.Attribute("RecordType") != null)
            {
                RecordType = recordTeiRemoveElement.GetAttributeValue<RecordType>("RecordType");
            }

            // Splitting on commas keeps empty entries, so "A,,B" gives three items with an empty
            // middle one, and a name that contains a comma comes back as two entries.
            Teis = recordTeiRemoveElement.GetAttributeValueOrDefault<string>("Teis")?.Split(',').ToList() ?? new List<string>();
        }

        public XElement Serialize()
        {
            var recordTeiRemoveElement = new XElement("RecordTeiRemove");

            recordTeiRemoveElement.SetAttributeValue("RecordType", RecordType);
            var teis = "";
            foreach (var tei in Teis)
            {
                // Each name gets a leading comma and Substring(1) drops the first one: ["A","B"]
                // builds ",A,B" and writes "A,B". An empty list writes no Teis attribute.
                teis += "," + tei;
            }
            if (teis != "")
                recordTeiRemoveElement.SetAttributeValue("Teis", teis.Substring(1));

            return recordTeiRemoveElement;
        }
    }
}
