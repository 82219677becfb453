/*
 * Holds the parts of an EPC identifier and builds one from birth record entries by looking up TEI
 * codes, with fallbacks. The Header and Filter setters enforce fixed ranges, and ManagerNumber
 * rejects null. ToString joins the filter, manager, part and serial numbers into an adi-var URN.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Ata.Spec.Data
{
    public class EpcData
    {
        /// <summary>
        /// Starts at 0x3B, the only value the Header setter accepts.
        /// </summary>
        private byte _header = 0x3B;
        private byte _filter;
        private string _managerNumber;

        public byte Header
        {
            get
            {
                return _header;
            }
            set
            {
                if (value != 0x3B)
                    throw new ArgumentOutOfRangeException("value", "Header must equal 0x3B");

                _header = value;
            }
        }

        public byte Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                // Filter must lie in 0 through 0x3F; a ConstructEpc result keeps the default 0.
                if (value > 0x3F)
                    throw new ArgumentOutOfRangeException("value", "Filter can't be larger than 0x3F");

                _filter = value;
            }
        }

        public string ManagerNumber
        {
            get
            {
                return _managerNumber;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                
                _managerNumber = value;
            }
        }

        public string PartNumber { get; set; }

        public string SerialNumber { get; set; }

        public EpcData Clone()
        {
            // Shallow copy. The fields are bytes and strings, so the copy shares nothing mutable.
            return (EpcData)MemberwiseClone();
        }

        public override string ToString()
        {
            return string.Format("urn:epc:tag:adi-var:{0}.{1}.{2}.{3}", Filter, ManagerNumber, PartNumber, SerialNumber);
        }

        public static EpcData ConstructEpc(List<RecordEntry> birthRecordEntries)
        {
            var useUic = birthRecordEntries.FirstOrDefault(x => x.Tei == "UIC")?.Value;

            var mfr = birthRecordEntries.FirstOrDefault(x => x.Tei == "MFR")?.Value ?? birthRecordEntries.FirstOrDefault(x => x.Tei == "SPL")?.Value ?? string.Empty;

            // The part number is empty when the UIC entry's value is exactly "1". Otherwise OPN
            // takes priority over PNO, so entries OPN=A and PNO=B give A.
            var pn = useUic == null || useUic != "1" ? birthRecordEntries.FirstOrDefault(x => x.Tei == "OPN")?.Value ?? birthRecordEntries.FirstOrDefault(x => x.Tei == "PNO")?.Value ?? string.Empty : string.Empty;

            // Takes the first match of SEQ, then SER, then UCN; with none of them the serial
            // number is an empty string.
            var sn = birthRecordEntries.FirstOrDefault(x => x.Tei == "SEQ")?.Value ?? birthRecordEntries.FirstOrDefault(x => x.Tei == "SER")?.Value ?? birthRecordEntries.FirstOrDefault(x => x.Tei == "UCN")?.Value ?? string.Empty;

            return new EpcData(){PartNumber = pn, ManagerNumber = mfr, SerialNumber = sn};
        }
    }
}
