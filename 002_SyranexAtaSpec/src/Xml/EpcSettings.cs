/*
 * Groups four optional sub-settings (Filter, ManagerNumber, PartNumber and SerialNumber). Each one
 * is parsed from, and written to, a child of the same name inside an EpcSettings element by its
 * own class.
 */
namespace Syranex.Ata.Spec.Xml
{
    using System.Xml.Linq;
    using Extensions;

    public class EpcSettings
    {
        public Filter Filter { get; set; }
        public ManagerNumber ManagerNumber { get; set; }
        public PartNumber PartNumber { get; set; }
        public SerialNumber SerialNumber { get; set; }

        public EpcSettings(XElement epcSettingsElement = null)
        {
            if (epcSettingsElement != null)
            {
                Deserialize(epcSettingsElement);
            }
        }

        private void Deserialize(XElement epcSettingsElement)
        {
            epcSettingsElement.CheckName("EpcSettings");
            // Each child is looked up twice, once for the null test and once to construct it.
            // Element returns the first match, so repeats of a child are ignored, and an absent
            // child leaves its property null.
            if (epcSettingsElement.Element("Filter") != null)
            {
                Filter = new Filter(epcSettingsElement.Element("Filter"));
            }
            if (epcSettingsElement.Element("ManagerNumber") != null)
            {
                ManagerNumber = new ManagerNumber(epcSettingsElement.Element("ManagerNumber"));
            }
            if (epcSettingsElement.Element("PartNumber") != null)
            {
                PartNumber = new PartNumber(epcSettingsElement.Element("PartNumber"));
            }
            if (epcSettingsElement.Element("SerialNumber") != null)
            {
                SerialNumber = new SerialNumber(epcSettingsElement.Element("SerialNumber"));
            }
        }

        public XElement Serialize()
        {
            XElement epcSettingsElement = new XElement("EpcSettings");
            // An unset sub-setting produces null, which Add ignores. Output order is fixed as
            // Filter, ManagerNumber, PartNumber, SerialNumber regardless of the input order.
            epcSettingsElement.Add(Filter?.Serialize());
            epcSettingsElement.Add(ManagerNumber?.Serialize());
            epcSettingsElement.Add(PartNumber?.Serialize());
            epcSettingsElement.Add(SerialNumber?.Serialize());
            return epcSettingsElement;
        }
    }
}
