/*
 * Reads and writes the TagProfile entries held under a TagProfiles element, with one object per
 * TagProfile child, and delegates the details of each entry to TagProfile.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Extensions;

    public class TagProfiles : List<TagProfile>
    {
        public TagProfiles(XElement tagProfilesElement = null)
        {
            if (tagProfilesElement != null)
            {
                Deserialize(tagProfilesElement);
            }
        }

        private void Deserialize(XElement tagProfilesElement)
        {
            tagProfilesElement.CheckName("TagProfiles");
            // Children with other names are skipped; the list follows document order.
            foreach (XElement tagProfileElement in tagProfilesElement.Elements("TagProfile"))
            {
                Add(new TagProfile(tagProfileElement));
            }
        }

        public XElement Serialize()
        {
            // An empty list yields an empty TagProfiles element.
            XElement tagProfilesElement = new XElement("TagProfiles");
            foreach (TagProfile tagProfile in this)
            {
                tagProfilesElement.Add(tagProfile.Serialize());
            }
            return tagProfilesElement;
        }
    }
}
