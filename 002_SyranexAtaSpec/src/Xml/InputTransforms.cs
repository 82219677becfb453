/*
 * Collects the ForwardTei transforms under an InputTransforms element, and is the type
 * BarcodeParsers uses for its InputTransforms section.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Extensions;

    public class InputTransforms : List<ForwardTei>
    {
        public InputTransforms(XElement inputTransformsElement = null)
        {
            if (inputTransformsElement != null)
            {
                Deserialize(inputTransformsElement);
            }
        }

        private void Deserialize(XElement inputTransformsElement)
        {
            inputTransformsElement.CheckName("InputTransforms");
            // Only ForwardTei children are taken, in document order; children with other names are
            // skipped without error.
            List<XElement> forwardTeiElements = inputTransformsElement.Elements("ForwardTei").ToList();
            if (!forwardTeiElements.Any())
            {
                return;
            }
            foreach (XElement forwardTeiElement in forwardTeiElements)
            {
                Add(new ForwardTei(forwardTeiElement));
            }
        }

        public XElement Serialize()
        {
            // Each ForwardTei writes its own element, so an empty list yields an empty
            // InputTransforms element.
            XElement inputTransformsElement = new XElement("InputTransforms");
            foreach (ForwardTei forwardTei in this)
            {
                inputTransformsElement.Add(forwardTei.Serialize());
            }
            return inputTransformsElement;
        }
    }
}
