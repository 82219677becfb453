/*
 * Reads and writes a list of AtaSpec entries held under an AtaSpecs element, with one object per
 * AtaSpec child.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Extensions;

    public class AtaSpecs : List<AtaSpec>
    {
        public AtaSpecs(XElement ataSpecsElement = null)
        {
            if (ataSpecsElement != null)
            {
                Deserialize(ataSpecsElement);
            }
        }

        private void Deserialize(XElement ataSpecsElement)
        {
            ataSpecsElement.CheckName("AtaSpecs");
            // Only children named AtaSpec are read and others are skipped; the list keeps document
            // order.
            foreach (XElement ataSpecElement in ataSpecsElement.Elements("AtaSpec"))
            {
                Add(new AtaSpec(ataSpecElement));
            }
        }

        public XElement Serialize()
        {
            // An empty list still yields an empty AtaSpecs element.
            XElement ataSpecsElement = new XElement("AtaSpecs");
            foreach (AtaSpec ataSpec in this)
            {
                ataSpecsElement.Add(ataSpec.Serialize());
            }
            return ataSpecsElement;
        }
    }
}
