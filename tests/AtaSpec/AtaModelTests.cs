using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Exceptions;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Model.Serialization;
using Syranex.Ata.Spec.Validation.TeiRules;
using Xunit;

namespace Syranex.Tests.AtaSpec
{
    public class AtaModelTests
    {
        /// <summary>The AtaModel.xml the app ships, copied beside the test assembly.</summary>
        internal static AtaModel LoadShippedModel() =>
            new AtaModelSerializer().Deserialize(XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Files", "AtaModel.xml"), LoadOptions.SetLineInfo));

        [Fact]
        public void ShippedModelLoadsTheAta2016SpecAndAChipProfile()
        {
            var model = LoadShippedModel();

            var spec = model.AtaSpecs["Ata2016"];
            // Every TagFormatType value must have a tag in Ata2016. Adding an enum value without
            // adding a tag fails this test.
            Assert.Equal(Enum.GetValues(typeof(TagFormatType)).Cast<TagFormatType>().OrderBy(f => f), spec.Tags.Keys.OrderBy(f => f));
            // byte.Parse throws for anything that is not a decimal from 0 to 255, and Assert.All
            // reports that as a failure.
            Assert.All(spec.EpcFilterOptions, o => byte.Parse(o.Value));
            // These two IDs are the same pair that TagBytesTests decodes to the Monza X-8K Dura
            // profile.
            Assert.Contains(model.TagProfiles.Values, p => p.Matches(new TidData { MaskDesignerId = "801", ModelNumber = "150" }));
        }

        [Fact]
        public void BrokenReferenceGivesXmlParsingExceptionWithItsLine()
        {
            var xml = "<AtaModel>\n<ValidationRules />\n<OptionCollections><OptionCollection Id=\"F\" /></OptionCollections>\n" +
                      "<TeiSources><TeiSource Id=\"S\">\n<Tei Key=\"PNR\"><ValidationRules>\n<TeiRule Ref=\"Missing\" />\n</ValidationRules></Tei></TeiSource></TeiSources>\n</AtaModel>";

            var ex = Assert.Throws<XmlParsingException>(() => new AtaModelSerializer().Deserialize(XDocument.Parse(xml, LoadOptions.SetLineInfo)));

            Assert.Equal(6, ex.LineNumber);
        }

        [Fact]
        public void ValidTagHasNoErrorsAndAMissingRequiredTeiGivesTheResourceMessage()
        {
            var spec = LoadShippedModel().AtaSpecs["Ata2016"];
            var tag = TagBytesTests.MultiRecordTag(spec, 64);

            Assert.False(spec.Validate(tag).HasErrors);

            // Records[0] is the birth record, so the message names Birth. The text must match the
            // resource exactly.
            tag.Records[0].Content.RemoveAll(e => e.Tei == "DMF");
            var result = spec.Validate(tag);

            Assert.True(result.HasErrors);
            Assert.Contains("Required TEI [DMF] is not present in the Birth record.", result.RecordValidationResults.SelectMany(r => r.GetErrors()));

            // Lifecycle is absent from the spec. Single also requires that record to carry exactly
            // one error.
            tag.Records.Add(new RecordData { Type = RecordType.Lifecycle });
            Assert.Equal("Record type Lifecycle doesn't exist in spec.", spec.Validate(tag).RecordValidationResults.Last(r => r.HasErrors).GetErrors().Single());

            // With no records, the missing-record error is reported on the tag validations, not on
            // a record.
            var single = spec.GetTag(TagFormatType.SingleRecordBirth).CreateDataObject(LoadShippedModel().TagProfiles["MonzaX8K"]);
            single.Records.Clear();
            var singleResult = spec.Validate(single);
            Assert.Contains("A single instance of a record type is required and was not found.", singleResult.TagValidations.SelectMany(v => v.ValidatedObjects.SelectMany(v.GetErrors)));
        }

        [Fact]
        public void EmptyXmlRequireRulesRoundTrip()
        {
            // An empty rule must serialize to a bare self-closing element, both before and after
            // the round trip.
            var order = new Ata.Spec.Xml.RequireOrderRule(new Ata.Spec.Xml.RequireOrderRule().Serialize());
            var require = new Ata.Spec.Xml.RequireRule(new Ata.Spec.Xml.RequireRule().Serialize());

            Assert.Equal("<RequireOrderRule />", order.Serialize().ToString());
            Assert.Equal("<RequireRule />", require.Serialize().ToString());
        }

        [Theory]
        [InlineData("WGT 12", "If TEI WGT is present, then TEI UNT must not be absent.")]
        [InlineData("UNT KG", "If TEI UNT is present, then TEI WGT must not be absent.")]
        [InlineData("SPL 0A1B2", "Only one of MFR or SPL may be present, not both.")]
        [InlineData("UCN 1234", "Only ONE of the Serial Number (SN), Serial Range (SER), or Unique Container Number (UCN) can be present.")]
        [InlineData("PDT LIFE VEST WITH POUCH AND LIGHT, ORANGE", "TEI is too long with a total of 38 characters. Maximum allowed is 32.")]
        [InlineData("DMF 2024-01-31", "value is in an invalid date format. Expected yyyyMMdd")]
        [InlineData("PNR abc", "Invalid couplet encoding. Three hex characters were encountered without an asterisk.")]
        public void BirthRecordRulesReportTheirResourceText(string extraEntry, string message)
        {
            var spec = LoadShippedModel().AtaSpecs["Ata2016"];
            var tag = TagBytesTests.MultiRecordTag(spec, 64);
            // The first three characters are the key, and the value starts after the space at
            // index 3, so keys must be exactly three characters.
            tag.Records[0].Content.Add(extraEntry.Substring(0, 3), extraEntry.Substring(4));

            Assert.Contains(message, spec.Validate(tag).RecordValidationResults.SelectMany(r => r.GetErrors()));
        }

        [Fact]
        public void BarcodeParsesToTeisAndItsDateMatchesTheBirthRecord()
        {
            var config = LoadShippedModel().ApplicationConfiguration;
            var birth = new RecordData { Type = RecordType.Birth };
            birth.Content.Add("DMF", "20240131");

            // This is an ISO/IEC 15434 envelope with format 12. GS separates the TEI entries, and
            // RS with EOT closes it.
            var entries = config.BarcodeParsers["AtaTei"].Parse("[)>\u001e12\u001dMFR 81205\u001dDMF 20240131\u001e\u0004").ToList();

            Assert.Equal(new[] { new RecordEntry("MFR", "81205"), new RecordEntry("DMF", "20240131") }, entries);
            var rule = config.BarcodeVerifications.Single();
            // The barcode DMF is compared with the birth record's DMF; a value one day off must
            // not match.
            Assert.True(rule.IsApplicableTo(entries[1], birth) && rule.IsMatch(entries[1], birth));
            Assert.False(rule.IsMatch(new RecordEntry("DMF", "20240201"), birth));
        }

        [Fact]
        public void SlashedDateFormatsAreAcceptedUnderAnotherCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // In .NET, '/' in a custom format stands for the culture's date separator, which is
            // '.' under de-DE. The test fails if the rule parses with the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.False(new DateRule("MM/dd/yyyy").Validate("01/31/2024").HasErrors);
                // Passes if construction with slashed formats does not throw under de-DE.
                new DateComparison("DMF", RecordType.Birth, "MM/dd/yyyy", "yyyyMMdd", "yyyy/MM/dd");
            }
            finally
            {
                // Restored in finally so a failed assert does not leave de-DE set for later tests
                // on this thread.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
