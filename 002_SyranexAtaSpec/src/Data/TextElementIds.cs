/*
 * Thirty-two three-letter string constants, each value identical to its field name, so element
 * codes can be referred to without repeating literals.
 */
namespace Syranex.Ata.Spec.Data
{
    public static class TextElementIds
    {
        /// <summary>
        /// Because these are const, their values are copied into referencing code at compile time,
        /// so changing one means rebuilding every assembly that uses it.
        /// </summary>
        public const string LAC = "LAC";
        public const string ACT = "ACT";
        public const string MFR = "MFR";
        public const string SPL = "SPL";
        public const string CNT = "CNT";
        public const string DMF = "DMF";
        public const string ECC = "ECC";
        public const string ESD = "ESD";
        public const string EXP = "EXP";
        public const string FAB = "FAB";
        public const string HAZ = "HAZ";
        public const string ICC = "ICC";
        public const string LLE = "LLE";
        public const string LOT = "LOT";
        public const string LTN = "LTN";
        public const string NSN = "NSN";
        public const string OPN = "OPN";
        public const string PNO = "PNO";
        public const string PDT = "PDT";
        public const string PML = "PML";
        public const string SER = "SER";
        public const string SEQ = "SEQ";
        public const string UCN = "UCN";
        public const string SWI = "SWI";
        public const string TDN = "TDN";
        public const string UIC = "UIC";
        public const string UNT = "UNT";
        public const string WGT = "WGT";
        public const string DOH = "DOH";
        public const string CND = "CND";
        public const string PNR = "PNR";
        /// <summary>
        /// ELP is also a RecordValidationScope member name, though nothing here ties the two
        /// together.
        /// </summary>
        public const string ELP = "ELP";
    }
}
