/*
 * Builds comma-separated log text for validated tags: a header naming every column, plus an EPC
 * section, a birth record section and a life-cycle record section that line up with the header.
 * Only WriteHeader touches the disk, and it replaces the file with the header line. The other
 * helpers return strings that end with a delimiter so they can be joined into one row. Record
 * values are looked up by text element identifier and quoted, and the three HAZ columns in each
 * record section are filled from up to three HAZ entries.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Serialization;
using NLog;

namespace Syranex.Ata.Validator.Logging
{
    public static class ValidationLogToCsv
    {
        private const string Delimiter = ",";
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private static string WriteEpc(EpcData epcRecord)
        {
            var epcDataCsv = new StringBuilder();
            var serializer = new EpcSerializer();

            // The serialized EPC is written as continuous hex. For bytes 0x3A and 0x0F,
            // BitConverter gives "3A-0F", and removing the dashes leaves "3A0F".
            epcDataCsv.Append(BitConverter.ToString(serializer.Serialize(epcRecord)).Replace("-", string.Empty) + Delimiter);
            // These fields are appended as they are, without quotes, each followed by the
            // delimiter.
            epcDataCsv.Append(epcRecord.ManagerNumber + Delimiter);
            epcDataCsv.Append(epcRecord.PartNumber + Delimiter);
            epcDataCsv.Append(epcRecord.SerialNumber + Delimiter);

            return epcDataCsv.ToString();
        }

        /// <summary>
        /// Overwrites the file with a single header line. Any failure, such as the file being held
        /// open elsewhere, is logged and reported in a message box instead of being thrown, so the
        /// caller gets no sign of whether the header was written.
        /// </summary>
        private static void WriteHeader(string filename)
        {
            var recordHeader = new StringBuilder();
            recordHeader.Append("Timestamp,");
            recordHeader.Append("Computer Name,");
            recordHeader.Append("Scanner Read Power (dBm),");
            recordHeader.Append("Scanner Testing Distance,");
            recordHeader.Append("User Verification,");
            // The EPC header ends with a comma but the birth header does not, which is why a
            // separator is appended after the birth header and again after the life-cycle header.
            recordHeader.Append(GetEpcRecordHeader());
            recordHeader.Append(GetBirthRecordHeader());
            recordHeader.Append(",");
            recordHeader.Append(GetLifeCycleRecordHeader());
            recordHeader.Append(",");
            recordHeader.Append("Valid,");
            recordHeader.Append("Errors");

            try
            {
                File.WriteAllText(filename, recordHeader + Environment.NewLine);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to write to CSV log file");

                MessageBox.Show(
                    "Error writing log file: The output file is currently open or in use, please close the log file and try again.",
                    "Error Message");
            }
        }

        private static string GetEpcRecordHeader()
        {
            var epcHeader = new StringBuilder();
            epcHeader.Append("RawEpc,");
            epcHeader.Append("EpcManagerNumber,");
            epcHeader.Append("EpcPartNumber,");
            epcHeader.Append("EpcSerialNumber,");

            return epcHeader.ToString();
        }

        /// <summary>
        /// Lists twenty-seven column names, with HAZ three times, in the same order and count that
        /// WriteBirthRecord produces.
        /// </summary>
        private static string GetBirthRecordHeader()
        {
            var birthHeader = new StringBuilder();
            birthHeader.Append("MFR,");
            birthHeader.Append("SPL,");
            birthHeader.Append("SER,");
            birthHeader.Append("SEQ,");
            birthHeader.Append("UCN,");
            birthHeader.Append("PNO,");
            birthHeader.Append("UIC,");
            birthHeader.Append("PDT,");
            birthHeader.Append("DMF,");
            birthHeader.Append("ICC,");
            birthHeader.Append("WGT,");
            birthHeader.Append("UNT,");
            birthHeader.Append("HAZ,");
            birthHeader.Append("HAZ,");
            birthHeader.Append("HAZ,");
            birthHeader.Append("ESD,");
            birthHeader.Append("EXP,");
            birthHeader.Append("LLE,");
            birthHeader.Append("LOT,");
            birthHeader.Append("LTN,");
            birthHeader.Append("CNT,");
            birthHeader.Append("ECC,");
            birthHeader.Append("SWI,");
            birthHeader.Append("OPN,");
            birthHeader.Append("TDN,");
            birthHeader.Append("NSN,");
            birthHeader.Append("FAB");

            return birthHeader.ToString();
        }

        /// <summary>
        /// Lists ten column names, the last three being HAZ, in the same order that
        /// WriteLifeCycleRecord produces.
        /// </summary>
        private static string GetLifeCycleRecordHeader()
        {
            var lifeCycleHeader = new StringBuilder();
            lifeCycleHeader.Append("PNR,");
            lifeCycleHeader.Append("PML,");
            lifeCycleHeader.Append("OPN,");
            lifeCycleHeader.Append("CND,");
            lifeCycleHeader.Append("EXP,");
            lifeCycleHeader.Append("DOH,");
            lifeCycleHeader.Append("TDN,");
            lifeCycleHeader.Append("HAZ,");
            lifeCycleHeader.Append("HAZ,");
            lifeCycleHeader.Append("HAZ");

            return lifeCycleHeader.ToString();
        }

        /// <summary>
        /// Emits 27 fields, each followed by a comma: twelve looked-up values, three HAZ columns
        /// from WriteHazTei, then twelve more. Reordering these without changing
        /// GetBirthRecordHeader would put values under the wrong columns.
        /// </summary>
        private static string WriteBirthRecord(RecordData birthRecord)
        {
            var recordContents = new StringBuilder();
            recordContents.Append(WriteTei(birthRecord, "MFR"));
            recordContents.Append(WriteTei(birthRecord, "SPL"));
            recordContents.Append(WriteTei(birthRecord, "SER"));
            recordContents.Append(WriteTei(birthRecord, "SEQ"));
            recordContents.Append(WriteTei(birthRecord, "UCN"));
            recordContents.Append(WriteTei(birthRecord, "PNO"));
            recordContents.Append(WriteTei(birthRecord, "UIC"));
            recordContents.Append(WriteTei(birthRecord, "PDT"));
            recordContents.Append(WriteTei(birthRecord, "DMF"));
            recordContents.Append(WriteTei(birthRecord, "ICC"));
            recordContents.Append(WriteTei(birthRecord, "WGT"));
            recordContents.Append(WriteTei(birthRecord, "UNT"));
            recordContents.Append(WriteHazTei(birthRecord));
            recordContents.Append(WriteTei(birthRecord, "ESD"));
            recordContents.Append(WriteTei(birthRecord, "EXP"));
            recordContents.Append(WriteTei(birthRecord, "LLE"));
            recordContents.Append(WriteTei(birthRecord, "LOT"));
            recordContents.Append(WriteTei(birthRecord, "LTN"));
            recordContents.Append(WriteTei(birthRecord, "CNT"));
            recordContents.Append(WriteTei(birthRecord, "ECC"));
            recordContents.Append(WriteTei(birthRecord, "SWI"));
            recordContents.Append(WriteTei(birthRecord, "OPN"));
            recordContents.Append(WriteTei(birthRecord, "TDN"));
            recordContents.Append(WriteTei(birthRecord, "NSN"));
            recordContents.Append(WriteTei(birthRecord, "FAB"));

            return recordContents.ToString();
        }

        /// <summary>
        /// Emits seven looked-up values followed by the three HAZ columns, ten fields in all, each
        /// ending with a comma.
        /// </summary>
        private static string WriteLifeCycleRecord(RecordData lifeCycleRecrod)
        {
            var recordContents = new StringBuilder();
            recordContents.Append(WriteTei(lifeCycleRecrod, "PNR"));
            recordContents.Append(WriteTei(lifeCycleRecrod, "PML"));
            recordContents.Append(WriteTei(lifeCycleRecrod, "OPN"));
            recordContents.Append(WriteTei(lifeCycleRecrod, "CND"));
            recordContents.Append(WriteTei(lifeCycleRecrod, "EXP"));
            recordContents.Append(WriteTei(lifeCycleRecrod, "DOH"));
            recordContents.Append(WriteTei(lifeCycleRecrod, "TDN"));
            recordContents.Append(WriteHazTei(lifeCycleRecrod));

            return recordContents.ToString();
        }

        /// <summary>
        /// Uses the first entry whose Tei equals the identifier. A missing entry still yields an
        /// empty quoted field, "",, so the column count stays fixed.
        /// </summary>
        private static string WriteTei(RecordData recordData, string textElementId)
        {
            var entry = recordData.Content.FirstOrDefault(x => x.Tei.Equals(textElementId));
            return "\"" + entry?.Value + "\",";
        }

        /// <summary>
        /// Always yields exactly three fields: the first three HAZ values, unquoted, then empty
        /// fields for any shortfall. With one HAZ entry valued A the result is "A,,,". With four
        /// entries the fourth is skipped and no padding is added.
        /// </summary>
        private static string WriteHazTei(RecordData recordData)
        {
            var recordContents = new StringBuilder();

            var hazEntries = recordData.Content.Where(x => x.Tei.Equals("HAZ"));

            var count = 0;

            foreach (var hazEntry in hazEntries)
            {
                // The count keeps rising past three, so the padding loop below runs zero times
                // once three or more entries have been seen.
                if (count <= 2)
                    recordContents.Append(hazEntry.Value + ",");
                count++;
            }

            for (var i = count; i < 3; i++)
                recordContents.Append(",");

            return recordContents.ToString();
        }
    }
}
