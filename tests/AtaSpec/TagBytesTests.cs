using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Operations;
using Syranex.Ata.Spec.Rfid;
using Syranex.Ata.Spec.Serialization;
using Xunit;

namespace Syranex.Tests.AtaSpec
{
    public class TagBytesTests
    {
        /// <summary>A multi-record tag of the spec: birth, current data and scratchpad as the spec creates them, plus one part-history record.</summary>
        internal static TagData MultiRecordTag(Ata.Spec.Model.AtaSpec spec, int blockSize)
        {
            var tagSpec = spec.GetTag(TagFormatType.MultiRecord);
            var data = tagSpec.CreateDataObject(Profile(blockSize));
            // The part-history record goes after the three the spec creates. Zip pairs the four
            // texts in that order and stops at the shorter list, so a change in the created
            // records shifts the contents.
            data.Records.Add(tagSpec.Records.Single(r => r.Type == RecordType.PartHistory).CreateDataObject());
            foreach(var (record, text) in data.Records.Zip(new[] { "MFR 81205*PNR ABC-123*SER SN0001*DMF 20240131*PDT LIFE VEST", "PNR ABC-124", "NOTE checked", "ACT MOD*SPL 0A1B2*PNR ABC-124" }, (r, t) => (r, t)))
            {
                foreach(var entry in text.Split('*'))
                {
                    // The key is the first three characters, and the value starts at index 4 after
                    // the space.
                    record.Content.Add(entry.Substring(0, 3), entry.Substring(4));
                }
            }
            return data;
        }

        /// <summary>
        /// Only the block size varies. CommissionUserBank and the data object are given the same
        /// profile, so both lay out memory alike.
        /// </summary>
        static TagProfile Profile(int blockSize) => new TagProfile(
            new TagProfile.IdentificationProperties("Test", "Test", "001", "801", "150", "Test"),
            new TagProfile.MemoryProperties(8, 4, 6, 512, blockSize),
            new TagProfile.RecordAllocationProperties(32, 32), null);

        [Fact]
        public void TocDescriptorAndRecordSerializersRoundTrip()
        {
            // The fields are chosen so each one is checked after its serializer's round trip, one
            // tuple per part below.
            var toc = new TocData { Version = new Version(4, 1), TagFormat = TagFormatType.MultiRecord, IsTimestampIncluded = true, AtaMemorySize = 512, RecordCount = 3, Crc = 0xBEEF };
            var header = new TocHeaderSerializer().Deserialize(new TocHeaderSerializer().Serialize(toc.Header));
            var trailer = new TocTrailerSerializer().Deserialize(new TocTrailerSerializer().Serialize(toc.Trailer));
            var descriptor = new RecordDescriptor { RecordAddress = 0x1F0, RecordType = RecordType.PartHistory, TextEncoding = TextEncodingType.Ascii8Bit };
            // The round-tripped descriptor, not the original, is passed on, so the record read
            // also checks the descriptor serializer.
            var descriptorBack = new RecordDescriptorSerializer().Deserialize(new RecordDescriptorSerializer().Serialize(descriptor, toc), toc);
            var record = new RecordData(descriptor) { Type = RecordType.PartHistory, Size = 16, DataRecordVersion = 1, BusinessDataVersion = 2, Crc = 0x1234, Timestamp = new DateTime(2024, 1, 31, 12, 0, 0, DateTimeKind.Utc) };
            record.Content.Add("ACT", "mod b");
            record.Content.Add("PNR", "ABC-124");
            var recordBack = new DataRecordSerializer().Deserialize(new DataRecordSerializer().Serialize(record), descriptorBack, true);

            // HeaderSize 4 and RecordDescriptorSize 2 are never set on toc. The header derives
            // them, in words, matching the layout in the theory below.
            Assert.Equal((toc.Version, (TagFormatType?)TagFormatType.MultiRecord, true, 512u, (byte)4, (byte)2), (header.Version, header.TagFormat, header.IsTimestampIncluded, header.AtaMemorySize, header.HeaderSize, header.RecordDescriptorSize));
            Assert.Equal(((ushort)3, (ushort)0xBEEF), (trailer.RecordCount, trailer.Crc));
            Assert.Equal((0x1F0, RecordType.PartHistory, TextEncodingType.Ascii8Bit), (descriptorBack.RecordAddress, descriptorBack.RecordType, descriptorBack.TextEncoding));
            Assert.Equal((RecordType.PartHistory, (byte)1, (byte)2, (ushort)0x1234, record.Timestamp), (recordBack.Type, recordBack.DataRecordVersion, recordBack.BusinessDataVersion, recordBack.Crc, recordBack.Timestamp));
            Assert.Equal(record.Content, recordBack.Content);
        }

        [Fact]
        public void EpcRoundTripsAndTidFindsItsProfile()
        {
            var epc = new EpcData { Filter = 1, ManagerNumber = "81205", PartNumber = "ABC-123", SerialNumber = "SN0001" };
            var epcBack = new EpcSerializer().Deserialize(new EpcSerializer().Serialize(epc));
            // The profile is picked from the shipped model by the mask designer and model fields
            // that the second assertion lists.
            var tid = new TidSerializer(AtaModelTests.LoadShippedModel().TagProfiles.Values).Deserialize("E2801150200012345678ABCD".AsBytes());

            Assert.Equal(((byte)1, "81205", "ABC-123", "SN0001"), (epcBack.Filter, epcBack.ManagerNumber, epcBack.PartNumber, epcBack.SerialNumber));
            Assert.Equal(("801", "150", "Monza X-8K Dura", "Impinj"), (tid.MaskDesignerId, tid.ModelNumber, tid.TagType, tid.TagManufacturer));
        }

        /// <summary>
        /// Four records on block-aligned memory: the fourth descriptor sits on a block boundary
        /// past the first three (header 4 words, descriptors 2 words), and the tag reads back whole.
        /// </summary>
        [Theory]
        [InlineData(1, 10)]
        [InlineData(2, 12)]
        [InlineData(4, 12)]
        [InlineData(8, 16)]
        [InlineData(16, 16)]
        public async Task FourRecordTagReadsBackWithTheFourthDescriptorOnItsBlock(int blockSize, int fourthDescriptorWord)
        {
            var spec = AtaModelTests.LoadShippedModel().AtaSpecs["Ata2016"];
            var data = MultiRecordTag(spec, blockSize);
            // using disposes the simulated reader even when an assert fails.
            using var reader = new Validator.SimulatedReader();
            var tag = reader.Service;
            // Starting from a blank EPC means commissioning writes the whole user bank, not an
            // update of earlier content.
            var epcTid = new EpcTidData { Epc = Validator.SimulatedReader.BlankEpc, Tid = Validator.SimulatedReader.Tid };

            await new CommissionUserBank(tag).InvokeAsync(epcTid, data, Profile(blockSize), null, CancellationToken.None);
            // The read must use the block size the tag was written with, or descriptor positions
            // would be sought in the wrong words.
            var read = new ReadUserBankOperation(tag).Invoke(epcTid, blockSize, null);

            Assert.Equal(new[] { RecordType.Birth, RecordType.CurrentData, RecordType.UserScratchpad, RecordType.PartHistory }, read.DataRecords.Select(r => r.Type));
            Assert.Equal(data.Records.Select(r => r.Content.Count), read.DataRecords.Select(r => r.Content.Count));
            Assert.True(read.IsCrcCorrect(read.TableOfContents) && read.DataRecords.All(read.IsCrcCorrect));
            // Two words are read straight from the user bank at the expected word. A PartHistory
            // type proves the fourth descriptor landed on that block.
            Assert.Equal(RecordType.PartHistory, new RecordDescriptorSerializer().Deserialize(tag.Read(epcTid, Bank.User, fourthDescriptorWord, 2), read.TableOfContents).RecordType);
            // The records as read back must still pass the spec's validation, not just
            // deserialize.
            Assert.False(spec.Validate(new TagData { TableOfContents = read.TableOfContents, Records = read.DataRecords }).HasErrors);
        }
    }
}
