/*
 * Maps an ApplicationConfiguration XML element to an object holding an admin password attribute
 * plus optional barcode parser and barcode verification sections, and maps it back. The
 * constructor deserializes only when it is given an element. Each nested section is built by its
 * own class from its child element, and Serialize asks each non-null section for its element in
 * turn.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Xml.Linq;
    using Extensions;

    public class ApplicationConfiguration
    {
        public string AdminPassword { get; set; }
        public BarcodeParsers BarcodeParsers { get; set; }
        public BarcodeVerifications BarcodeVerifications { get; set; }

        /// <summary>
        /// Passing no element leaves every property null, giving an empty configuration that
        /// serializes as a bare ApplicationConfiguration element.
        /// </summary>
        public ApplicationConfiguration(XElement applicationConfigurationElement = null)
        {
            if (applicationConfigurationElement != null)
            {
                Deserialize(applicationConfigurationElement);
            }
        }

        private void Deserialize(XElement applicationConfigurationElement)
        {
            applicationConfigurationElement.CheckName("ApplicationConfiguration");
            AdminPassword = applicationConfigurationElement.GetAttributeValueOrDefault<string>("AdminPassword");
            // Element returns the first child with this name, so a repeated section is ignored,
            // and a missing one leaves the property null.
            XElement barcodeParsersElement = applicationConfigurationElement.Element("BarcodeParsers");
            if (barcodeParsersElement != null)
            {
                BarcodeParsers = new BarcodeParsers(barcodeParsersElement);
            }
            XElement barcodeVerificationsElement = applicationConfigurationElement.Element("BarcodeVerifications");
            if (barcodeVerificationsElement != null)
            {
                BarcodeVerifications = new BarcodeVerifications(barcodeVerificationsElement);
            }
        }

        public XElement Serialize()
        {
            XElement applicationConfigurationElement = new XElement("ApplicationConfiguration");
            applicationConfigurationElement.SetAttributeValue("AdminPassword", AdminPassword);
            // A null section makes the conditional call yield null, which XElement.Add ignores, so
            // absent sections are left out rather than written as empty elements.
            applicationConfigurationElement.Add(BarcodeParsers?.Serialize());
            applicationConfigurationElement.Add(BarcodeVerifications?.Serialize());
            return applicationConfigurationElement;
        }
    }
}
