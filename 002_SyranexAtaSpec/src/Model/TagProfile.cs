/*
 * Describes one tag model: identification strings that Matches compares with TID data, memory bank
 * sizes, record allocation sizes and supported formats. CreateFromXml reads these from the
 * attributes and an optional SupportedFormats child of a TagProfile element. It builds three
 * nested property objects, which the profile then exposes as flat read-only properties.
 * MemoryProperties rejects sizes below 1, and any ArgumentException raised while parsing is
 * rethrown as an XmlParsingException carrying the element's line number.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Exceptions;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Model
{
    public class TagProfile
    {
        /// <summary>
        /// The three property groups are stored without null checks. Each delegating property reads
        /// through them, so a profile built with a null group throws when that group's values are
        /// read.
        /// </summary>
        private readonly IdentificationProperties _identificationProperties;
        private readonly MemoryProperties _memoryProperties;
        private readonly RecordAllocationProperties _recordAllocationProperties;
        private readonly List<TagFormatType> _supportedFormats;

        public TagProfile(
            IdentificationProperties identificationProperties,
            MemoryProperties memoryProperties,
            RecordAllocationProperties recordAllocationProperties,
            IEnumerable<TagFormatType> supportedFormats)
        {
            _identificationProperties = identificationProperties;
            _memoryProperties = memoryProperties;
            _recordAllocationProperties = recordAllocationProperties;
            // A null format sequence becomes an empty list, so SupportedFormats is never null.
            _supportedFormats = supportedFormats?.ToList() ?? new List<TagFormatType>();
        }

        public string Id => _identificationProperties.Id;

        public string MaskDesignerId => _identificationProperties.MaskDesignerId;

        public string XMaskDesignerId => _identificationProperties.XMaskDesignerId;

        public string TagModelNumber => _identificationProperties.TagModelNumber;

        public string Manufacturer => _identificationProperties.Manufacturer;

        public string Name => _identificationProperties.Name;

        public IEnumerable<TagFormatType> SupportedFormats => _supportedFormats.AsEnumerable();

        public bool AutoLocks => _memoryProperties.AutoLocks;

        public int ReservedBankSize => _memoryProperties.ReservedBankSize;

        public int EpcBankSize => _memoryProperties.EpcBankSize;

        public bool IsEpcExtensible => _memoryProperties.IsEpcExtensible;

        public int EpcAllocationSize => _memoryProperties.EpcAllocationSize;

        public int TidBankSize => _memoryProperties.TidBankSize;

        /// <summary>
        /// Unlike the other bank sizes, UserBankSize is unsigned.
        /// </summary>
        public uint UserBankSize => _memoryProperties.UserBankSize;

        public int BlockSize => _memoryProperties.BlockSize;

        /// <summary>
        /// Record.CreateDataObject uses these two sizes as the Size of scratchpad and current-data
        /// records.
        /// </summary>
        public ushort ScratchpadSize => _recordAllocationProperties.ScratchpadSize;

        public ushort CurrentDataSize => _recordAllocationProperties.CurrentDataSize;

        /// <summary>
        /// Matches when the TID's mask designer id equals either MaskDesignerId or XMaskDesignerId
        /// and its model number equals TagModelNumber. Example: with ids "a" and "b" and model "m",
        /// TID b/m matches, TID b/n does not, and a null TID gives false.
        /// </summary>
        public bool Matches(TidData tidInfo)
        {
            if(tidInfo != null &&
                (string.Equals(MaskDesignerId, tidInfo.MaskDesignerId) ||
                 string.Equals(XMaskDesignerId, tidInfo.MaskDesignerId)))
            {
                return string.Equals(TagModelNumber, tidInfo.ModelNumber);
            }
            return false;
        }

        public static TagProfile CreateFromXml(XElement element)
        {
            element.CheckName("TagProfile");
            // CheckName runs before the try, so a name mismatch is not rewrapped. Only the parse
            // helpers and the constructor are covered.
            try
            {
                var idProps = ParseIdentificationProperties(element);
                var memoryProps = ParseMemoryProperties(element);

                var recordProps = ParseRecordAllocationProperties(element);

                // Element returns null when SupportedFormats is missing, and the helper turns that
                // into an empty sequence.
                var formats = ParseSupportedFormats(element.Element("SupportedFormats"));

                return new TagProfile(idProps, memoryProps, recordProps, formats);
            }
            catch(System.ArgumentException ex)
            {
                throw new XmlParsingException("An attribute had an invalid value", element.GetLineNumber(), ex);
            }
        }

        /// <summary>
        /// This is an iterator, so its body, including CheckName, runs only when the TagProfile
        /// constructor enumerates it with ToList. That call is still inside CreateFromXml's try
        /// block.
        /// </summary>
        private static IEnumerable<TagFormatType> ParseSupportedFormats(XElement element)
        {
            if(element == null)
            {
                yield break;
            }

            element.CheckName("SupportedFormats");

            // Only direct Format children are read, and any other child element is ignored.
            foreach(var child in element.Elements("Format"))
            {
                yield return child.GetValue<TagFormatType>();
            }
        }

        private static IdentificationProperties ParseIdentificationProperties(XElement element)
        {
            var id = element.GetAttributeValue<string>("Id");
            var name = element.GetAttributeValue<string>("Name");
            var maskDesignerId = element.GetAttributeValue<string>("MaskDesignerId");
            var xMaskDesignerId = element.GetAttributeValue<string>("XMaskDesignerId");
            var tagModelNumber = element.GetAttributeValue<string>("TagModelNumber");
            var manufacturer = element.GetAttributeValue<string>("Manufacturer");

            return new IdentificationProperties(id, name, maskDesignerId, xMaskDesignerId, tagModelNumber, manufacturer);
        }

        /// <summary>
        /// The five sizes use GetAttributeValue, while AutoLocks, IsEpcExtensible and
        /// EpcAllocationSize use the OrDefault variant. All range checks happen in the
        /// MemoryProperties constructor.
        /// </summary>
        private static MemoryProperties ParseMemoryProperties(XElement element)
        {
            var epcBankSize = element.GetAttributeValue<int>("EpcBankSize");
            var reservedBankSize = element.GetAttributeValue<int>("ReservedBankSize");
            var tidBankSize = element.GetAttributeValue<int>("TidBankSize");
            var userBankSize = element.GetAttributeValue<uint>("UserBankSize");
            var blockSize = element.GetAttributeValue<int>("BlockSize");
            var autoLocks = element.GetAttributeValueOrDefault<bool>("AutoLocks");
            var isEpcExtensible = element.GetAttributeValueOrDefault<bool>("IsEpcExtensible");
            var epcAllocationSize = element.GetAttributeValueOrDefault<int>("EpcAllocationSize"); // Default to 0. The constructor only validates this value when IsEpcExtensible is true.

            return new MemoryProperties(
                epcBankSize,
                reservedBankSize,
                tidBankSize,
                userBankSize,
                blockSize,
                autoLocks,
                isEpcExtensible,
                epcAllocationSize);
        }

        /// <summary>
        /// Both sizes use the OrDefault variant and get no range check here or in
        /// RecordAllocationProperties.
        /// </summary>
        private static RecordAllocationProperties ParseRecordAllocationProperties(XElement element)
        {
            var currentDataSize = element.GetAttributeValueOrDefault<ushort>("CurrentDataSize");
            var scratchpadSize = element.GetAttributeValueOrDefault<ushort>("ScratchpadSize");

            return new RecordAllocationProperties(currentDataSize, scratchpadSize);
        }

        /// <summary>
        /// Plain holder for the identification strings, with no value checked.
        /// </summary>
        public class IdentificationProperties
        {
            public IdentificationProperties(string id, string name, string maskDesignerId, string xMaskDesignerId, string tagModelNumber, string manufacturer)
            {
                Id = id;
                Name = name;
                MaskDesignerId = maskDesignerId;
                XMaskDesignerId = xMaskDesignerId;
                TagModelNumber = tagModelNumber;
                Manufacturer = manufacturer;
            }

            public string Id { get; }
            public string Name { get; }
            public string MaskDesignerId { get; }
            public string XMaskDesignerId { get; }
            public string TagModelNumber { get; }
            public string Manufacturer { get; }
        }

        /// <summary>
        /// Groups the bank and block sizes. The constructor rejects any size below 1, and an
        /// EpcAllocationSize below 1 when IsEpcExtensible is true.
        /// </summary>
        public class MemoryProperties
        {
            public MemoryProperties(
                int epcBankSize,
                int reservedBankSize,
                int tidBankSize,
                uint userBankSize,
                int blockSize,
                bool autoLocks = false,
                bool isEpcExtensible = false,
                int epcAllocationSize = 0)
            {
                // The checks run in parameter order, so the first bad size decides the exception.
                // Each exception carries the property name, for example EpcBankSize, and the
                // offending value.
                if(epcBankSize < 1)
                {
                    throw new System.ArgumentOutOfRangeException(nameof(EpcBankSize), epcBankSize, $"{nameof(EpcBankSize)} must be a positive integer");
                }

                if(reservedBankSize < 1)
                {
                    throw new System.ArgumentOutOfRangeException(nameof(ReservedBankSize), reservedBankSize, $"{nameof(ReservedBankSize)} must be a positive integer");
                }

                if(tidBankSize < 1)
                {
                    throw new System.ArgumentOutOfRangeException(nameof(TidBankSize), tidBankSize, $"{nameof(TidBankSize)} must be a positive integer");
                }

                // userBankSize is a uint, so this check only rejects 0.
                if(userBankSize < 1)
                {
                    throw new System.ArgumentOutOfRangeException(nameof(UserBankSize), userBankSize, $"{nameof(UserBankSize)} must be a positive integer");
                }

                if(blockSize < 1)
                {
                    throw new System.ArgumentOutOfRangeException(nameof(BlockSize), blockSize, $"{nameof(BlockSize)} must be a positive integer");
                }

                // EpcAllocationSize matters only for extensible EPC banks: false with 0 passes,
                // and true with 0 throws.
                if(isEpcExtensible && epcAllocationSize < 1)
                {
                    throw new System.ArgumentOutOfRangeException(nameof(EpcAllocationSize), epcAllocationSize, $"{nameof(EpcAllocationSize)} must be a positive integer when {nameof(IsEpcExtensible)} is true");
                }

                EpcBankSize = epcBankSize;
                ReservedBankSize = reservedBankSize;
                TidBankSize = tidBankSize;
                UserBankSize = userBankSize;
                BlockSize = blockSize;
                AutoLocks = autoLocks;
                IsEpcExtensible = isEpcExtensible;
                EpcAllocationSize = epcAllocationSize;
            }

            public int EpcBankSize { get; }
            public int ReservedBankSize { get; }
            public int TidBankSize { get; }
            public uint UserBankSize { get; }
            public int BlockSize { get; }
            public bool AutoLocks { get; }
            public bool IsEpcExtensible { get; }
            public int EpcAllocationSize { get; }
        }

        /// <summary>
        /// Holds the two record allocation sizes read by Record.CreateDataObject, with no range
        /// checks.
        /// </summary>
        public class RecordAllocationProperties
        {
            public ushort CurrentDataSize { get; }
            public ushort ScratchpadSize { get; }

            public RecordAllocationProperties(
                ushort currentDataSize,
                ushort scratchpadSize)
            {
                CurrentDataSize = currentDataSize;
                ScratchpadSize = scratchpadSize;
            }
        }
    }
}
