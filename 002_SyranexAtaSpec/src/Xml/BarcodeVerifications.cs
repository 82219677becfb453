/*
 * Holds the barcode verification rules listed under a BarcodeVerifications element, as
 * IBarcodeVerificationRule objects whose concrete type is chosen per child by
 * BarcodeVerificationRuleFactory.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using AppConfig;
    using Extensions;

    public class BarcodeVerifications : List<IBarcodeVerificationRule>
    {
        public BarcodeVerifications(XElement barcodeVerificationsElement = null)
        {
            if (barcodeVerificationsElement != null)
            {
                Deserialize(barcodeVerificationsElement);
            }
        }

        private void Deserialize(XElement barcodeVerifications)
        {
            barcodeVerifications.CheckName("BarcodeVerifications");

            // Children are not filtered by name here; each one, in document order, is handed to
            // the factory to build a rule.
            foreach (XElement ruleElement in barcodeVerifications.Elements().ToList())
            {
                Add(BarcodeVerificationRuleFactory.DeserializeBarcodeVerificationRule(ruleElement));
            }
        }

        public XElement Serialize()
        {
            XElement barcodeVerificationsElement = new XElement("BarcodeVerifications");
            // Each rule serializes itself, so the output element names come from the rule classes,
            // such as DateComparison.
            foreach (IBarcodeVerificationRule barcodeVerification in this)
            {
                barcodeVerificationsElement.Add(barcodeVerification.Serialize());
            }
            return barcodeVerificationsElement;
        }
    }
}
