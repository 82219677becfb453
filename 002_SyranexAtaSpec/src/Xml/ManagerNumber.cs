/*
 * An EPC setting stored as a ManagerNumber element, with all behavior inherited.
 */
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public class ManagerNumber : EpcSetting
    {
        public ManagerNumber(XElement epcSettingElement = null) : base(epcSettingElement)
        {
        }
    }
}
