namespace Syranex.Ata.Validator.BarcodeVerification
{
    /// <summary>
    /// One scanned TEI beside the tag's value for it; TagValue is null when the tag does not hold the TEI.
    /// </summary>
    public class BarcodeEntryViewModel
    {
        public BarcodeEntryViewModel(string tei, string barcodeValue, string tagValue, bool isMatch)
        {
            Tei = tei;
            BarcodeValue = barcodeValue;
            TagValue = tagValue;
            IsMatch = isMatch;
        }

        public string Tei { get; }

        public string BarcodeValue { get; }

        public string TagValue { get; }

        public bool IsMatch { get; }
    }
}
