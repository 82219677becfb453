/*
 * Describes one tag model (its identifiers, memory bank sizes, lock and extensibility flags, and
 * SupportedFormats) and converts it to and from a TagProfile element. Every scalar property is
 * nullable. An absent attribute therefore stays null after loading and is left out again on
 * saving, so a profile can give only the values it knows. Deserialize fills the properties from
 * attributes and builds SupportedFormats from the child element, and Serialize reverses this.
 */
using System;
using Syranex.Ata.Spec.Extensions;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class TagProfile
    {
        public TagProfile(XElement tagProfileElement = null)
        {
            if (tagProfileElement != null)
            {
                Deserialize(tagProfileElement);
            }
        }

        private void Deserialize(XElement tagProfileElement)
        {
            tagProfileElement.CheckName("TagProfile");
            Id = tagProfileElement.GetAttributeValueOrDefault<string>("Id");
            MaskDesignerId = tagProfileElement.GetAttributeValueOrDefault<string>("MaskDesignerId");
            XMaskDesignerId = tagProfileElement.GetAttributeValueOrDefault<string>("XMaskDesignerId");
            TagModelNumber = tagProfileElement.GetAttributeValueOrDefault<string>("TagModelNumber");
            Manufacturer = tagProfileElement.GetAttributeValueOrDefault<string>("Manufacturer");
            Name = tagProfileElement.GetAttributeValueOrDefault<string>("Name");
            // The explicit XAttribute casts return null for a missing attribute and throw when the
            // text does not parse as the target type. UserBankSize uses uint, so sizes above
            // int.MaxValue fit.
            ReservedBankSize = (int?)tagProfileElement.Attribute("ReservedBankSize");
            TidBankSize = (int?)tagProfileElement.Attribute("TidBankSize");
            EpcBankSize = (int?)tagProfileElement.Attribute("EpcBankSize");
            UserBankSize = (uint?)tagProfileElement.Attribute("UserBankSize");
            BlockSize = (int?)tagProfileElement.Attribute("BlockSize");
            // Booleans are parsed by XML schema rules, so "true", "false", "1" and "0" are all
            // accepted.
            AutoLocks = (bool?)tagProfileElement.Attribute("AutoLocks");
            IsEpcExtensible = (bool?)tagProfileElement.Attribute("IsEpcExtensible");
            // These three use the extension reader only when the attribute exists. A missing one
            // keeps the property null instead of taking whatever default the reader would return.
            if(tagProfileElement.Attribute("EpcAllocationSize") != null)
            {
                EpcAllocationSize = tagProfileElement.GetAttributeValueOrDefault<int>("EpcAllocationSize");
            }

            if(tagProfileElement.Attribute("ScratchpadSize") != null)
            {
                ScratchpadSize = tagProfileElement.GetAttributeValueOrDefault<ushort>("ScratchpadSize");
            }
            if(tagProfileElement.Attribute("CurrentDataSize") != null)
            {
                CurrentDataSize = tagProfileElement.GetAttributeValueOrDefault<ushort>("CurrentDataSize");
            }
            // SupportedFormats is always constructed here, even when the child element is absent
            // and null is passed in.
            SupportedFormats = new SupportedFormats(tagProfileElement.Element("SupportedFormats"));
        }

        public XElement Serialize()
        {
            var tagProfileElement = new XElement("TagProfile");
            // This child is added before the attributes. XContainer.Add ignores null, so a profile
            // without SupportedFormats gets no child element.
            tagProfileElement.Add(SupportedFormats?.Serialize());
            // Each SetAttributeValue with a null value writes nothing, so only properties that
            // were set or read appear. Attribute order differs from Deserialize, but that has no
            // effect on reading.
            tagProfileElement.SetAttributeValue("Id", Id);
            tagProfileElement.SetAttributeValue("MaskDesignerId", MaskDesignerId);
            tagProfileElement.SetAttributeValue("XMaskDesignerId", XMaskDesignerId);
            tagProfileElement.SetAttributeValue("TagModelNumber", TagModelNumber);
            tagProfileElement.SetAttributeValue("Manufacturer", Manufacturer);
            tagProfileElement.SetAttributeValue("Name", Name);
            tagProfileElement.SetAttributeValue("AutoLocks", AutoLocks);
            tagProfileElement.SetAttributeValue("ReservedBankSize", ReservedBankSize);
            tagProfileElement.SetAttributeValue("EpcBankSize", EpcBankSize);
            tagProfileElement.SetAttributeValue("IsEpcExtensible", IsEpcExtensible);
            tagProfileElement.SetAttributeValue("EpcAllocationSize", EpcAllocationSize);
            tagProfileElement.SetAttributeValue("TidBankSize", TidBankSize);
            tagProfileElement.SetAttributeValue("UserBankSize", UserBankSize);
            tagProfileElement.SetAttributeValue("BlockSize", BlockSize);
            tagProfileElement.SetAttributeValue("ScratchpadSize", ScratchpadSize);
            tagProfileElement.SetAttributeValue("CurrentDataSize", CurrentDataSize);

            return tagProfileElement;
        }

        public string Id { get; set; }
        public string MaskDesignerId { get; set; }
        public string XMaskDesignerId { get; set; }
        public string TagModelNumber { get; set; }
        public string Manufacturer { get; set; }
        public string Name { get; set; }
        public int? ReservedBankSize { get; set; }
        public int? EpcBankSize { get; set; }
        public int? TidBankSize { get; set; }
        public uint? UserBankSize { get; set; }
        public int? BlockSize { get; set; }
        public bool? AutoLocks { get; set; }
        public bool? IsEpcExtensible { get; set; }
        public int? EpcAllocationSize { get; set; }
        public ushort? ScratchpadSize { get; set; }
        public ushort? CurrentDataSize { get; set; }
        /// <summary>
        /// This is set on every load, so it is null only on a profile built in code without
        /// assigning it.
        /// </summary>
        public SupportedFormats SupportedFormats { get; set; }
    }
}
