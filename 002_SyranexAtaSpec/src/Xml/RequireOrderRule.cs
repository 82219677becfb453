using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Xml
{
    /// <summary>
    /// Gives the required order of data element keys within a record as a comma-separated list.
    /// </summary>
    public class RequireOrderRule : IRecordValidationRule
    {
        public RequireOrderRule(XElement requireOrderRuleElement = null)
        {
            TeiOrder = new List<string>();

            if (requireOrderRuleElement != null)
            {
                Deserialize(requireOrderRuleElement);
            }
        }

        private void Deserialize(XElement requireOrderRuleElement)
        {
            requireOrderRuleElement.CheckName("RequireOrderRule");
            // List order follows the attribute text, so "A,B,C" means A before B before C.
            // An absent attribute, as Serialize writes for an empty list, reads as an empty list.
            TeiOrder = requireOrderRuleElement.GetAttributeValueOrDefault<string>("TeiOrder")?.Split(',').ToList() ?? new List<string>();
        }

        public XElement Serialize()
        {
            var requireOrderRuleElement = new XElement("RequireOrderRule");

            // Joins the keys back with commas. An empty sequence writes no TeiOrder attribute.
            string teiOrder = "";
            foreach (string tei in TeiOrder)
            {
                teiOrder += "," + tei;
            }
            if (teiOrder != "")
            {
                requireOrderRuleElement.SetAttributeValue("TeiOrder", teiOrder.Substring(1));
            }

            return requireOrderRuleElement;
        }

        public IEnumerable<string> TeiOrder { get; set; }
    }
}
