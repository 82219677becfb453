/*
 * Groups TEIs under an Id as a TeiSource element, loading each Tei child in document order and
 * writing them back in list order.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class TeiSource
    {
        public TeiSource(XElement teiSourceElement = null)
        {
            Teis = new List<Tei>();
            
            if (teiSourceElement != null)
            {
                Deserialize(teiSourceElement);
            }
        }

        private void Deserialize(XElement teiSourceElement)
        {
            teiSourceElement.CheckName("TeiSource");

            Id = teiSourceElement.GetAttributeValueOrDefault<string>("Id");
            
            // Only direct Tei children are read. Other child elements are ignored and are lost on
            // Serialize.
            foreach (var tei in teiSourceElement.Elements("Tei"))
            {
                Teis.Add(new Tei(tei));
            }
        }

        public XElement Serialize()
        {
            var teiSourceElement = new XElement("TeiSource");
            // A null Id adds no attribute.
            teiSourceElement.SetAttributeValue("Id", Id);

            foreach (var tei in Teis)
            {
                teiSourceElement.Add(tei.Serialize());
            }

            return teiSourceElement;
        }

        public string Id { get; set; }
        public List<Tei> Teis { get; set; }
    }
}
