/*
 * A barcode verification rule that names a Tei, a RecordType and three date format strings, stored
 * as attributes of a DateComparison element. Unlike most classes here, it reads its attributes
 * with GetAttributeValue rather than the OrDefault variant. Its Serialize also refuses to write a
 * rule whose string settings are incomplete.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Xml.Linq;
    using Syranex.Ata.Spec.Data;
    using Syranex.Ata.Spec.Exceptions;
    using Extensions;

    public class DateComparison : IBarcodeVerificationRule
    {
        public string Tei { get; set; }
        public RecordType RecordType { get; set; }
        public string BarcodeDateFormat { get; set; }
        public string TeiDateFormat { get; set; }
        public string ComparisonDateFormat { get; set; }

        public DateComparison(XElement dateComparisonElement = null)
        {
            if (dateComparisonElement != null)
            {
                Deserialize(dateComparisonElement);
            }
        }

        private void Deserialize(XElement dateComparisonElement)
        {
            dateComparisonElement.CheckName("DateComparison");
            Tei = dateComparisonElement.GetAttributeValue<string>("Tei");
            RecordType = dateComparisonElement.GetAttributeValue<RecordType>("RecordType");
            BarcodeDateFormat = dateComparisonElement.GetAttributeValue<string>("BarcodeDateFormat");
            TeiDateFormat = dateComparisonElement.GetAttributeValue<string>("TeiDateFormat");
            ComparisonDateFormat = dateComparisonElement.GetAttributeValue<string>("ComparisonDateFormat");
        }

        public XElement Serialize()
        {
            XElement dateComparisonElement = new XElement("DateComparison");
            // The check runs before any attribute is set and covers only the four strings.
            // RecordType is not tested and is written as whatever it holds, including its default
            // value. For example, an instance built with no element has all four strings null, so
            // Serialize throws ModelValidationException.
            if (string.IsNullOrEmpty(Tei) || string.IsNullOrEmpty(BarcodeDateFormat) || string.IsNullOrEmpty(TeiDateFormat) || string.IsNullOrEmpty(ComparisonDateFormat))
            {
                throw new ModelValidationException("All properties must be set in order to serialize this object.");
            }
            dateComparisonElement.SetAttributeValue("Tei", Tei);
            dateComparisonElement.SetAttributeValue("RecordType", RecordType);
            dateComparisonElement.SetAttributeValue("BarcodeDateFormat", BarcodeDateFormat);
            dateComparisonElement.SetAttributeValue("TeiDateFormat", TeiDateFormat);
            dateComparisonElement.SetAttributeValue("ComparisonDateFormat", ComparisonDateFormat);
            return dateComparisonElement;
        }
    }
}
