/*
 * Verification rule that compares a date in a barcode entry with the entry for the same TEI in a
 * tag record. Each side is parsed with its own format and reformatted with a shared comparison
 * format before the strings are compared. IsApplicableTo gates on record type and TEI presence,
 * and IsMatch does the comparison.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Model
{
    public class DateComparison : IBarcodeVerificationRule
    {
        public DateComparison(string tei, RecordType recordType, string barcodeDateFormat, string teiDateFormat, string comparisonDateFormat )
        {
            if (String.IsNullOrWhiteSpace(tei))
            {
                throw new ArgumentException("The TEI cannot be null or empty.");
            }

            // Each format must survive the round-trip check in IsValidDateTimeFormat; a null
            // format fails it.
            if (!IsValidDateTimeFormat(barcodeDateFormat))
                throw new ArgumentException("The BarcodeDateFormat is not a valid Date format string", nameof(barcodeDateFormat));

            if (!IsValidDateTimeFormat(teiDateFormat))
                throw new ArgumentException("The TeiDateFormat is not a valid Date format string", nameof(teiDateFormat));

            if (!IsValidDateTimeFormat(comparisonDateFormat))
                throw new ArgumentException("The ComparisonDateFormat is not a valid Date format string", nameof(comparisonDateFormat));

            this.Tei = tei;
            this.RecordType = recordType;
            this.BarcodeDateFormat = barcodeDateFormat;
            this.TeiDateFormat = teiDateFormat;
            this.ComparisonDateFormat = comparisonDateFormat;
        }

        public string BarcodeDateFormat { get; }
        public string TeiDateFormat { get; }
        public string ComparisonDateFormat { get; }
        public string Tei { get; }
        public RecordType RecordType { get; }

        public bool IsApplicableTo(RecordEntry barcodeEntry, RecordData tagRecord)
        {
            // All three conditions must hold: the record type matches, the barcode entry's TEI
            // matches, and the record contains an entry with that TEI. A null entry or record
            // yields false.
            if (tagRecord?.Type == this.RecordType &&
                barcodeEntry?.Tei == this.Tei &&
                tagRecord.Content.Any(e => e.Tei == this.Tei ))
                return true;

            return false;
        }

        public bool IsMatch(RecordEntry barcodeEntry, RecordData tagRecord)
        {
            // Only the TEI is checked here; the record type is checked only in IsApplicableTo.
            if (barcodeEntry.Tei != this.Tei)
                return false;

            // Any failure inside this block returns false instead of throwing. That includes a tag
            // record without the TEI, because ParseExact throws on the resulting null value.
            try
            {
                var tagEntry = tagRecord.Content.FirstOrDefault(e => e.Tei == this.Tei);
                var verificationVal = StandardizeValue(barcodeEntry.Value, this.BarcodeDateFormat, this.ComparisonDateFormat );
                var tagVal = StandardizeValue(tagEntry?.Value, this.TeiDateFormat, this.ComparisonDateFormat );

                // Only the parts present in the comparison format count. With "yyyy-MM", two dates
                // in the same month but on different days match.
                return verificationVal == tagVal;
            }
            catch
            {
                return false;
            }
        }

        private static string StandardizeValue(string input, string inputFormat, string outputFormat)
        {
            // Parsing uses the invariant culture. The output uses the current culture, which is
            // the same for both sides of a comparison.
            return DateTime.ParseExact(input, inputFormat, CultureInfo.InvariantCulture).ToString(outputFormat);
        }

        /// <summary>
        /// The current time is formatted and parsed back with the same format. An invalid pattern,
        /// or one whose output cannot be parsed back exactly, throws, and the method returns false.
        /// </summary>
        private static bool IsValidDateTimeFormat(string format)
        {
            try
            {
                var dt = DateTime.Now;

                var strDt = dt.ToString(format, CultureInfo.InvariantCulture);

                var parsedDt = DateTime.ParseExact(strDt, format, CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static DateComparison CreateFromXml(XElement element)
        {
            // Five attributes are read, and all validation is left to the constructor.
            var tei = element.GetAttributeValue<string>("Tei");
            var recordType = element.GetAttributeValue<RecordType>("RecordType");

            var barcodeDateFormat = element.GetAttributeValue<string>("BarcodeDateFormat");
            var teiDateFormat = element.GetAttributeValue<string>("TeiDateFormat");
            var comparisonDateFormat = element.GetAttributeValue<string>("ComparisonDateFormat");

            return new DateComparison(tei, recordType, barcodeDateFormat, teiDateFormat, comparisonDateFormat);
        }
    }
}
