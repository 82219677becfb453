/*
 * A list of Option entries identified by an Id attribute, read from and written to an
 * OptionCollection element.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Extensions;

    public class OptionCollection : List<Option>
    {
        public string Id { get; set; }

        public OptionCollection(XElement optionCollectionElement = null)
        {
            if (optionCollectionElement != null)
            {
                Deserialize(optionCollectionElement);
            }
        }

        private void Deserialize(XElement optionCollectionElement)
        {
            optionCollectionElement.CheckName("OptionCollection");
            // Id is read before the options. Only children named Option are added, in document
            // order.
            Id = optionCollectionElement.GetAttributeValueOrDefault<string>("Id");
            foreach (XElement optionElement in optionCollectionElement.Elements("Option"))
            {
                Add(new Option(optionElement));
            }
        }

        public XElement Serialize()
        {
            XElement optionCollectionElement = new XElement("OptionCollection");
            // A null Id leaves the attribute out while the options are still written, so a
            // collection without an Id still round-trips its entries.
            optionCollectionElement.SetAttributeValue("Id", Id);
            foreach (Option option in this)
            {
                optionCollectionElement.Add(option.Serialize());
            }
            return optionCollectionElement;
        }
    }
}
