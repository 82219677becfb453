/*
 * Reads and writes the TeiSource entries held under a TeiSources element, building one TeiSource
 * per matching child and delegating the details of each entry to that class.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Extensions;

    public class TeiSources : List<TeiSource>
    {
        public TeiSources(XElement teiSourcesElement = null)
        {
            if (teiSourcesElement != null)
            {
                Deserialize(teiSourcesElement);
            }
        }

        private void Deserialize(XElement teiSourcesElement)
        {
            teiSourcesElement.CheckName("TeiSources");
            // Children with other names are skipped, and entries keep document order.
            foreach (XElement teiSourceElement in teiSourcesElement.Elements("TeiSource"))
            {
                Add(new TeiSource(teiSourceElement));
            }
        }

        public XElement Serialize()
        {
            // An empty list still serializes as an empty TeiSources element.
            XElement teiSourcesElement = new XElement("TeiSources");
            foreach (TeiSource teiSource in this)
            {
                teiSourcesElement.Add(teiSource.Serialize());
            }
            return teiSourcesElement;
        }
    }
}
