using System;
using System.Collections;

using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Serialization
{
    /// <summary>
    /// Class for serializing <see cref="RecordDescriptor"/>.
    /// </summary>
    public class RecordDescriptorSerializer
    {
        /// <summary>
        /// Deserializes the specified data into a <see cref="RecordDescriptor"/>.
        /// </summary>
        /// <param name="data"> Data from ATA tag. </param>
        /// <param name="toc"> toc. </param>
        /// <returns> <see cref="RecordDescriptor"/>. </returns>
        /// <exception cref="System.ArgumentNullException"> Argument(s) are null
        /// <paramref name="data"/></exception>
        public RecordDescriptor Deserialize(byte[] data, TocData toc)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            if (toc == null) throw new ArgumentNullException(nameof(toc));

            // The length checks run before any parsing, so an indexed read of the flag or type
            // byte cannot run past the end of the array.
            if (toc.UseLongPointers && data.Length < 6)
                throw new ArgumentException("Record must be atleast 3 words", nameof(data));

            if (!toc.UseLongPointers && data.Length < 4)
                throw new ArgumentException("Record must be atleast 2 words", nameof(data));

            // The flags byte carries two unrelated values, so it is decoded once and split into
            // the two properties below.
            Tuple<bool, TextEncodingType> flags = DeserializeFlags(data, toc.UseLongPointers);
            return new RecordDescriptor
                                              {
                                                  RecordAddress = DeserializeRecordAddress(data, toc.UseLongPointers),
                                                  RecordType = DeserializeRecordType(data, toc.UseLongPointers),
                                                  IsCorrectedBirthRecord = flags.Item1,
                                                  TextEncoding = flags.Item2
                                              };
        }

        /// <summary>
        /// Serializes the specified <see cref="RecordDescriptor"/> into bytes.
        /// </summary>
        /// <param name="descriptor"> The descriptor. </param>
        /// <param name="toc"> toc. </param>
        /// <returns> Data. </returns>
        /// <exception cref="System.ArgumentNullException"> Argument(s) are null
        /// <paramref name="descriptor"/></exception>
        public byte[] Serialize(RecordDescriptor descriptor, TocData toc)
        {
            if (descriptor == null) throw new ArgumentNullException(nameof(descriptor));
            if (toc == null) throw new ArgumentNullException(nameof(toc));

            // A descriptor is 4 bytes with short pointers and 6 bytes with long ones. Address,
            // type and flags sit at fixed offsets that shift by two bytes.
            byte[] result = new byte[toc.UseLongPointers ? 6 : 4];

            SerializeRecordAddress(result, descriptor, toc.UseLongPointers);
            SerializeRecordType(result, descriptor, toc.UseLongPointers);
            SerializeFlags(result, descriptor, toc);

            return result;
        }

        /// <summary>
        /// Serializes the flags.
        /// </summary>
        /// <param name="result"> The result. </param>
        /// <param name="descriptor"> The descriptor. </param>
        /// <param name="toc"> The TOC. </param>
        private static void SerializeFlags(byte[] result, RecordDescriptor descriptor, TocData toc)
        {
            // The flag byte is always the last byte of the descriptor: index 5 for 6 bytes, index
            // 3 for 4 bytes.
            int flagIndex = toc.UseLongPointers ? 5 : 3;

            // The byte is cleared first, so only the two bits set below can ever be written.
            result[flagIndex] = 0;

            // Only Version 4.1+ tags support Corrected Records flag.
            if (descriptor.IsCorrectedBirthRecord && toc.Version >= TocHeaderSerializer.Ata2016SpecVersion)
            {
                result[flagIndex] |= 0x2;
            }

            if (descriptor.TextEncoding == TextEncodingType.Ascii8Bit)
            {
                result[flagIndex] |= 0x1;
            }
        }

        private static void SerializeRecordType(byte[] result, RecordDescriptor descriptor, bool useLongPointers)
        {
            // The type byte sits right after the address: two bytes in for a short address, four
            // bytes in for a long one.
            int typeIndex = useLongPointers ? 4 : 2;
            result[typeIndex] = (byte)descriptor.RecordType;
        }

        private static void SerializeRecordAddress(byte[] result, RecordDescriptor descriptor, bool useLongPointers)
        {
            if (useLongPointers)
            {
                result.SetInt32(descriptor.RecordAddress, 0);
            }
            else
            {
                // The cast keeps only the low 16 bits. For example, an address of 0x12345 is
                // written as 0x2345.
                result.SetUInt16((ushort)descriptor.RecordAddress, 0);
            }
        }

        /// <summary>
        /// Deserializes the flags.
        /// </summary>
        /// <param name="data"> Data from ATA tag. </param>
        /// <param name="usesLongPointers"> if set to <c>true</c> [uses long pointers]. </param>
        /// <returns> Tuple containing both flags. </returns>
        private static Tuple<bool, TextEncodingType> DeserializeFlags(byte[] data, bool usesLongPointers)
        {
            byte flagIndex = usesLongPointers ? (byte)5 : (byte)3;
            // BitArray index 0 is the least significant bit of the byte. For example, a byte of
            // 0x03 gives corrected = true and encoding = 1.
            BitArray flags = new BitArray(new[] { data[flagIndex] });
            return new Tuple<bool, TextEncodingType>(flags[1], (TextEncodingType)(flags[0] ? 1 : 0));
        }

        private static RecordType DeserializeRecordType(byte[] data, bool usesLongPointers)
        {
            byte typeIndex = usesLongPointers ? (byte)4 : (byte)2;

            // TargetRecordType.
            byte typeByte = data[typeIndex];

            // Only indices 0x00-0x04 are valid.
            return typeByte <= 4 ? (RecordType)typeByte : RecordType.Unknown;
        }

        private static int DeserializeRecordAddress(byte[] data, bool usesLongPointers)
        {
            // The address is read from offset 0 as either 4 bytes or 2 bytes, matching the size
            // written by SerializeRecordAddress.
            return usesLongPointers ? data.ParseInt32(0) : data.ParseUInt16(0);
        }
    }
}
