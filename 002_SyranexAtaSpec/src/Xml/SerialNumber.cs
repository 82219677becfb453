/*
 * An EPC setting stored as a SerialNumber element, with all behavior inherited.
 */
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class SerialNumber : EpcSetting
    {
        public SerialNumber(XElement epcSettingElement = null) : base(epcSettingElement)
        {
        }
    }
}
