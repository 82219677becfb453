/*
 * An input transform read from a ForwardTei element, holding Source and Target strings and an
 * optional ExcludeSource flag.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Xml.Linq;
    using Extensions;

    public class ForwardTei : IInputTransformer
    {
        public string Source { get; set; }
        public string Target { get; set; }
        public bool? ExcludeSource { get; set; }

        public ForwardTei(XElement forwardTeiElement = null)
        {
            if (forwardTeiElement != null)
            {
                Deserialize(forwardTeiElement);
            }
        }

        public ForwardTei() { }

        private void Deserialize(XElement forwardTeiElement)
        {
            forwardTeiElement.CheckName("ForwardTei");
            Source = forwardTeiElement.GetAttributeValueOrDefault<string>("Source");
            Target = forwardTeiElement.GetAttributeValueOrDefault<string>("Target");
            // The explicit bool? conversion of XAttribute returns null when the attribute is
            // absent and throws FormatException when its text is not a valid XML boolean.
            // ExcludeSource can therefore tell "unset" apart from false.
            ExcludeSource = (bool?)forwardTeiElement.Attribute("ExcludeSource");
        }

        public XElement Serialize()
        {
            XElement forwardTeiElement = new XElement("ForwardTei");
            forwardTeiElement.SetAttributeValue("Source", Source);
            forwardTeiElement.SetAttributeValue("Target", Target);
            // A null ExcludeSource removes the attribute, so an unset flag round-trips as absent
            // rather than as false.
            forwardTeiElement.SetAttributeValue("ExcludeSource", ExcludeSource);
            return forwardTeiElement;
        }
    }
}
