using System;
using System.Collections;

using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Serialization
{
    /// <summary>
    /// Class for Serializing TocHeader.
    /// </summary>
    public class TocHeaderSerializer
    {
        /// <summary>
        /// Fields added in 4.1 are read and written only when the header version is at least this
        /// value.
        /// </summary>
        internal static readonly Version Ata2016SpecVersion = new Version(4, 1);

        /// <summary>
        /// Dsfid Index in header.
        /// </summary>
        private const int DsfidIndex = 0;

        /// <summary>
        /// Version index in header.
        /// </summary>
        private const int VersionIndex = 2;

        /// <summary>
        /// Tag Type index in header.
        /// </summary>
        private const int TagTypeIndex = 2;

        /// <summary>
        /// ATA Classification index in header.
        /// </summary>
        private const int AtaClassificationIndex = 3;

        /// <summary>
        /// Flag index in header.
        /// </summary>
        private const int FlagIndex = 4;

        /// <summary>
        /// Header size index in header.
        /// </summary>
        private const int HeaderSizeIndex = 5;

        /// <summary>
        /// Record descriptor size index in header.
        /// </summary>
        private const int RecordDescriptorSizeIndex = 5;

        /// <summary>
        /// ATA mem size index in header.
        /// </summary>
        private const int AtaMemorySizeIndex = 6;

        /// <summary>
        /// Deserializes the specified intput data.
        /// </summary>
        /// <param name="headerData"> byte array of header. </param>
        /// <exception cref="ArgumentNullException">headerData is null.</exception>
        /// <returns>A TocHeader object.</returns>
        public TocHeader Deserialize(byte[] headerData)
        {
            if (headerData == null) throw new ArgumentNullException(nameof(headerData));

            var result = new TocHeader
                         {
                             Dsfid = DeserializeDsfid(headerData),
                             Version = DeserializeVersion(headerData),
                             AtaClassification = DeserializeAtaClassification(headerData),
                             HeaderSize = DeserializeHeaderSize(headerData),
                             RecordDescriptorSize = DeserializeRecordDescriptorSize(headerData)
                         };

            // The flags must be read before the memory size, because UseLongPointers decides
            // whether that field is 2 or 4 bytes.
            DeserializeFlags(result, headerData);

            // Tag Type only applicable for Ata2016 TOCs
            if (result.Version >= Ata2016SpecVersion)
            {
                result.TagFormat = DeserializeTagType(headerData);
            }

            result.AtaMemorySize = DeserializeAtaMemorySize(headerData, result.UseLongPointers);

            return result;
        }

        /// <summary>
        /// Serializes the specified header into <see cref="byte" />
        /// </summary>
        /// <param name="header"> The header to serialize. </param>
        /// <exception cref="System.ArgumentNullException">header</exception>
        /// <returns>Data.</returns>
        public byte[] Serialize(TocHeader header)
        {
            if (header == null) throw new ArgumentNullException(nameof(header));

            // HeaderSize is counted in 16-bit words, so a size of 8 gives a 16-byte buffer.
            var result = new byte[header.HeaderSize * 2];
            result.SetUInt16(header.Dsfid, DsfidIndex);

            // The version byte shares index 2 with the tag-type MSB. SerializeTagType runs
            // afterward and changes only bit 0, so the version bits are kept.
            result[VersionIndex] = SerializeVersion(header.Version);
            // The classification byte shares index 3 with the tag type's low three bits, which
            // SerializeTagType adds after this write.
            result[AtaClassificationIndex] = (byte)(header.AtaClassification & 0x1F);
            SerializeTagType(result, header);
            result[FlagIndex] = SerializeFlags(header);

            // Serializes header into upper nibble.
            result[HeaderSizeIndex] = (byte)(header.HeaderSize << 4);

            // Serializes the descriptor size into the lower nibble.
            result[RecordDescriptorSizeIndex] |= (byte)(header.RecordDescriptorSize & 0xF);

            // AtaMemorySize starts at index 6, so the buffer must reach at least 8 or 10 bytes
            // depending on pointer size.
            SerializeAtaMemorySize(result, header);
            return result;
        }

        private static ushort DeserializeDsfid(byte[] headerData)
        {
            return headerData.ParseUInt16(DsfidIndex);
        }

        private static Version DeserializeVersion(byte[] headerData)
        {
            byte versionByte = headerData[VersionIndex];

            // Major version: bits 1-4 of version byte.
            int major = versionByte >> 1 & 0xF;

            // Minor version: bits 5-7 of version byte.
            int minor = versionByte >> 5;
            return new Version(major, minor);
        }

        private static TagFormatType? DeserializeTagType(byte[] headerData)
        {
            // Get raw header and shift so first bit indexes at 0.
            int headerVal = headerData.ParseUInt16(TagTypeIndex);

            // Mask out the 4 relevant bits.
            headerVal = headerVal & 0x01E0;
            headerVal >>= 5;

            // Values not defined in TagFormatType give null instead of an out-of-range enum.
            return Enum.IsDefined(typeof(TagFormatType), headerVal) ? (TagFormatType?)headerVal : null;
        }

        private static byte DeserializeAtaClassification(byte[] headerData)
        {
            return (byte)(headerData[AtaClassificationIndex] & 0x1F);
        }

        private static byte DeserializeHeaderSize(byte[] headerData)
        {
            return (byte)(headerData[HeaderSizeIndex] >> 4);
        }

        private static byte DeserializeRecordDescriptorSize(byte[] headerData)
        {
            return (byte)(headerData[RecordDescriptorSizeIndex] & 0xF);
        }

        private static void DeserializeFlags(TocHeader toc, byte[] headerData)
        {
            BitArray flags = new BitArray(new[] { headerData[FlagIndex] });
            toc.IsReplacementTag = flags[0];
            toc.IsTimestampIncluded = flags[1];
            toc.UseLongPointers = flags[2];
            toc.IsCrcWritten = flags[3];
            toc.IsCorrectedTag = flags[4];
        }

        private static uint DeserializeAtaMemorySize(byte[] headerData, bool usesLongPointers)
        {
            return usesLongPointers
                       ? headerData.ParseUInt32(AtaMemorySizeIndex)
                       : headerData.ParseUInt16(AtaMemorySizeIndex);
        }

        private static byte SerializeVersion(Version version)
        {
            byte result = 0;

            // Bits 5-7: Version Minor
            result |= (byte)(version.Minor << 5);

            // Bits 1-4: Version Major
            result |= (byte)((version.Major << 1) & 0x1E);

            return result;
        }

        private static void SerializeTagType(byte[] outputData, TocHeader header)
        {
            if (header.Version < Ata2016SpecVersion)
            {
                return;
            }

            // Truncate tagType to only include right 4 bits.
            byte tagType = (byte)((int)header.TagFormat.GetValueOrDefault() & 0xF);

            // Place 4 bits into spec spot.
            // Bits 0 of index 2 is cleared
            outputData[TagTypeIndex] &= 0xFE;

            // Bit 0 of index 2 holds the most significant bit.
            outputData[TagTypeIndex] |= (byte)(tagType >> 3);

            // Bits 5-7 of index 3 hold the three least significant bits.
            outputData[AtaClassificationIndex] &= 0x1F;
            outputData[AtaClassificationIndex] |= (byte)(tagType << 5);
        }

        private static byte SerializeFlags(TocHeader header)
        {
            byte result = 0;

            // The replacement and corrected flags exist only from 4.1 on. For older versions they
            // are left clear.
            if (header.Version >= Ata2016SpecVersion && header.IsReplacementTag)
            {
                result |= 0x01;
            }

            if (header.IsTimestampIncluded)
            {
                result |= 0x02;
            }

            if (header.UseLongPointers)
            {
                result |= 0x04;
            }

            if (header.IsCrcWritten)
            {
                result |= 0x08;
            }

            if (header.Version >= Ata2016SpecVersion && header.IsCorrectedTag)
            {
                result |= 0x10;
            }

            return result;
        }

        private static void SerializeAtaMemorySize(byte[] outputData, TocHeader header)
        {
            if (header.UseLongPointers)
            {
                outputData.SetUInt32(header.AtaMemorySize, AtaMemorySizeIndex);
            }
            else
            {
                // In short-pointer mode, sizes above 65535 keep only their low 16 bits.
                outputData.SetUInt16((ushort)header.AtaMemorySize, AtaMemorySizeIndex);
            }
        }
    }
}
