/*
 * Holds one Display/Value string pair, carried as the attributes of an Option element in both
 * directions.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Xml.Linq;
    using Extensions;

    public class Option
    {
        public string Display { get; set; }
        public string Value { get; set; }

        public Option(XElement optionElement = null)
        {
            if (optionElement != null)
            {
                Deserialize(optionElement);
            }
        }

        private void Deserialize(XElement optionElement)
        {
            optionElement.CheckName("Option");
            Display = optionElement.GetAttributeValueOrDefault<string>("Display");
            Value = optionElement.GetAttributeValueOrDefault<string>("Value");
        }
        
        public XElement Serialize()
        {
            XElement optionElement = new XElement("Option");
            // Value is written before Display, which reverses the read order but has no effect on
            // the XML; a null value leaves its attribute out.
            optionElement.SetAttributeValue("Value", Value);
            optionElement.SetAttributeValue("Display", Display);
            return optionElement;
        }
    }
}
