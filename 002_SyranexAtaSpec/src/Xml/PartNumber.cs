/*
 * An EPC setting stored as a PartNumber element, with all behavior inherited.
 */
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class PartNumber : EpcSetting
    {
        public PartNumber(XElement epcSettingElement = null) : base(epcSettingElement)
        {
        }
    }
}
