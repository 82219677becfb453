/*
 * Holds every OptionCollection under an OptionCollections element. Each child is passed to
 * OptionCollection for parsing, and each entry is asked for its element again on output.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Extensions;

    public class OptionCollections : List<OptionCollection>
    {
        public OptionCollections(XElement optionsCollectionsElement = null)
        {
            if (optionsCollectionsElement != null)
            {
                Deserialize(optionsCollectionsElement);
            }
        }

        private void Deserialize(XElement optionsCollectionsElement)
        {
            optionsCollectionsElement.CheckName("OptionCollections");
            // Only OptionCollection children are read. Ids are not compared here, so two
            // collections with the same Id are both kept, in order.
            foreach (XElement optionsCollectionElement in optionsCollectionsElement.Elements("OptionCollection"))
            {
                Add(new OptionCollection(optionsCollectionElement));
            }
        }

        public XElement Serialize()
        {
            XElement optionsCollectionsElement = new XElement("OptionCollections");
            // An empty list produces an empty OptionCollections element.
            foreach (OptionCollection optionsCollection in this)
            {
                optionsCollectionsElement.Add(optionsCollection.Serialize());
            }
            return optionsCollectionsElement;
        }
    }
}
