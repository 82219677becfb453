/*
 * An EPC setting stored as a Filter element, with all behavior inherited.
 */
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class Filter : EpcSetting
    {
        public Filter(XElement epcSettingElement = null) : base(epcSettingElement)
        {
        }
    }
}
