/*
 * Holds a category number and three lists of TEI names (Mandatory, Optional, AtLeastOne), stored
 * in comma-separated attributes of an EmbeddedCategoryGroupRule element. The constructor creates
 * the lists before deserializing, so Deserialize appends to them and a new instance starts with
 * non-null lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    public class EmbeddedCategoryGroupRule
    {
        public EmbeddedCategoryGroupRule(XElement element = null)
        {
            Mandatory = new List<string>();
            Optional = new List<string>();
            AtLeastOne = new List<string>();

            if (element != null)
            {
                Deserialize(element);
            }
        }

        private void Deserialize(XElement element)
        {
            element.CheckName("EmbeddedCategoryGroupRule");

            // The value 1 is passed as the default for a missing Category attribute.
            Category = element.GetAttributeValueOrDefault<int>("Category", 1);

            var mandatory = element.GetAttributeValueOrDefault<string>("Mandatory", string.Empty);
            // A missing or blank attribute yields no entries instead of one empty string. Items
            // are not trimmed, so "A, B" gives "A" and " B".
            var mandatoryTeis = !string.IsNullOrWhiteSpace(mandatory) ? mandatory.Split(',').AsEnumerable() : Enumerable.Empty<string>();
            Mandatory.AddRange(mandatoryTeis);

            var optional = element.GetAttributeValueOrDefault<string>("Optional", string.Empty);
            var optionalTeis = !string.IsNullOrWhiteSpace(optional) ? optional.Split(',').AsEnumerable() : Enumerable.Empty<string>();
            Optional.AddRange(optionalTeis);

            var atLeastOne = element.GetAttributeValueOrDefault<string>("AtLeastOne", string.Empty);
            var atLeastOneTeis = !string.IsNullOrWhiteSpace(atLeastOne) ? atLeastOne.Split(',').AsEnumerable() : Enumerable.Empty<string>();
            AtLeastOne.AddRange(atLeastOneTeis);
        }

        public XElement Serialize()
        {
            XElement element = new XElement("EmbeddedCategoryGroupRule");
            // Category is a plain int, so it is always written, even when no attribute was read.
            element.SetAttributeValue("Category", Category);

            string mandatory = "";
            // Each name gets a leading comma and the first comma is cut off below: ["A","B"]
            // builds ",A,B" and writes "A,B". An empty list writes no attribute, and Deserialize
            // reads that back as an empty list.
            foreach (string m in Mandatory)
            {
                mandatory += "," + m;
            }

            if (mandatory != "")
            {
                element.SetAttributeValue("Mandatory", mandatory.Substring(1));
            }

            string optional = "";
            foreach (string o in Optional)
            {
                optional += "," + o;
            }

            if (optional != "")
            {
                element.SetAttributeValue("Optional", optional.Substring(1));
            }

            string atLeastOne = "";
            foreach (string a in AtLeastOne)
            {
                atLeastOne += "," + a;
            }

            if (atLeastOne != "")
            {
                element.SetAttributeValue("AtLeastOne", atLeastOne.Substring(1));
            }

            return element;
        }

        public int Category { get; set; }
        public List<string> Mandatory { get; set; }
        public List<string> Optional { get; set; }
        public List<string> AtLeastOne { get; set; }
    }
}
