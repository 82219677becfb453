/*
 * Maps an AtaSpec XML element to an object and back. The constructor fills Id, Display,
 * EpcFilterOptions and TeiSource from attributes and builds one Tag for each Tag child. Serialize
 * writes the same attributes and appends each Tag's own element in list order. Constructing with
 * no element gives an empty spec whose Tags list is ready to fill.
 */
using Syranex.Ata.Spec.Extensions;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class AtaSpec
    {
        public string Id { get; set; }
        public string TeiSource { get; set; }
        public string EpcFilterOptions { get; set; }
        public string Display { get; set; }
        /// <summary>
        /// Set to an empty list in the constructor before any parsing, and Serialize iterates it
        /// without a null check.
        /// </summary>
        public List<Tag> Tags { get; set; }

        public AtaSpec(XElement ataSpecElement = null)
        {
            Tags = new List<Tag>();

            if (ataSpecElement != null)
            {
                Deserialize(ataSpecElement);
            }
        }

        private void Deserialize(XElement ataSpecElement)
        {
            ataSpecElement.CheckName("AtaSpec");

            Id = ataSpecElement.GetAttributeValueOrDefault<string>("Id");
            Display = ataSpecElement.GetAttributeValueOrDefault<string>("Display");
            EpcFilterOptions = ataSpecElement.GetAttributeValueOrDefault<string>("EpcFilterOptions");
            TeiSource = ataSpecElement.GetAttributeValueOrDefault<string>("TeiSource");

            // Only direct children named Tag are read, so any other child is dropped and not
            // written back by Serialize.
            foreach (var tagElement in ataSpecElement.Elements("Tag"))
            {
                Tags.Add(new Tag(tagElement));
            }
        }

        public XElement Serialize()
        {
            var ataSpecElement = new XElement("AtaSpec");

            // SetAttributeValue with a null value adds nothing, so unset properties are simply
            // absent from the output.
            ataSpecElement.SetAttributeValue("Id", Id);
            ataSpecElement.SetAttributeValue("TeiSource", TeiSource);
            ataSpecElement.SetAttributeValue("EpcFilterOptions", EpcFilterOptions);
            ataSpecElement.SetAttributeValue("Display", Display);

            foreach (var tag in Tags)
            {
                ataSpecElement.Add(tag.Serialize());
            }

            return ataSpecElement;
        }

    }
}
