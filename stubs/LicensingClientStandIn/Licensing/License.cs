// Stand-in for the licensing client's licence (stubs/LicensingClientStandIn): it keeps the fields it is
// given and reads them from a plain text licence file of "Name=Value" lines (see WritableLicense for
// the writing side). A signed licence's last line, "Signature=", is an HMAC-SHA256 of the lines before it
// under the author's key, so a file written or edited by hand does not load.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using com.softwarekey.Client.Utils;

namespace com.softwarekey.Client.Licensing
{
    /// <summary>
    /// A licence read from a licence file.
    /// </summary>
    public class License
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="License"/> class for a product; a licence with no
        /// file loaded holds that product and version and nothing else.
        /// </summary>
        /// <param name="encryptionKey">The author's key (kept opaque).</param>
        /// <param name="signed">Whether the file carries a signature line that loading checks.</param>
        /// <param name="encrypted">Whether the real file would be encrypted; the stand-in file is plain.</param>
        /// <param name="productId">The product identifier.</param>
        /// <param name="productVersion">The product version.</param>
        /// <param name="identifierAlgorithms">The algorithms that read <see cref="CurrentIdentifiers"/>.</param>
        public License(AuthorEncryptionKey encryptionKey, bool signed, bool encrypted, int productId, string productVersion, List<SystemIdentifierAlgorithm> identifierAlgorithms)
        {
            EncryptionKey = encryptionKey;
            Signed = signed;
            Product.ProductID = productId;
            ProductVersion = productVersion;
            CurrentIdentifiers = identifierAlgorithms.SelectMany(a => a.GetIdentifiers()).ToList();
        }

        internal AuthorEncryptionKey EncryptionKey { get; }

        internal bool Signed { get; }

        /// <summary>Gets the last error of a load or write.</summary>
        public LicenseError LastError { get; protected set; }

        /// <summary>Gets the identifiers of this machine, read when the licence was made.</summary>
        public List<SystemIdentifier> CurrentIdentifiers { get; }

        /// <summary>Gets the identifiers of the machines the licence is authorized for.</summary>
        public List<SystemIdentifier> AuthorizedIdentifiers { get; } = new List<SystemIdentifier>();

        /// <summary>Gets the licensed product.</summary>
        public Product Product { get; } = new Product();

        /// <summary>Gets the licensed product option.</summary>
        public ProductOption ProductOption { get; } = new ProductOption();

        /// <summary>Gets or sets the product version.</summary>
        public string ProductVersion { get; set; }

        /// <summary>Gets or sets the installation id; empty until activated.</summary>
        public string InstallationID { get; set; }

        /// <summary>Gets or sets the first day of the licence; <see cref="DateTime.MinValue"/> when unset.</summary>
        public DateTime EffectiveStartDate { get; set; }

        /// <summary>Gets or sets the end of the licence; <see cref="DateTime.MinValue"/> when unset.</summary>
        public DateTime EffectiveEndDate { get; set; }

        /// <summary>Gets or sets the date the licence was issued.</summary>
        public DateTime SignatureDate { get; set; }

        /// <summary>Gets or sets the trigger code the licence was activated with.</summary>
        public int TriggerCode { get; set; }

        /// <summary>Gets or sets a number the author stores with the licence.</summary>
        public int UserDefinedNumber1 { get; set; }

        /// <summary>Gets or sets a number the author stores with the licence.</summary>
        public int UserDefinedNumber2 { get; set; }

        /// <summary>Gets or sets a number the author stores with the licence.</summary>
        public int UserDefinedNumber3 { get; set; }

        /// <summary>
        /// Loads the licence from the text of a licence file. On failure the fields stay as they were and
        /// <see cref="LastError"/> tells why.
        /// </summary>
        /// <param name="data">The licence file's text.</param>
        /// <returns>True if the text was a licence.</returns>
        public virtual bool Load(string data)
        {
            if(string.IsNullOrWhiteSpace(data))
                return Fail(LicenseError.CouldNotLoadLicense, "The licence data is empty.");

            if(Signed)
            {
                var at = data.LastIndexOf("Signature=", StringComparison.Ordinal);
                if(at < 0 || data.Substring(at).Trim() != "Signature=" + Sign(data.Substring(0, at)))
                    return Fail(LicenseError.CouldNotLoadLicense, "The licence's signature does not match its contents.");
                data = data.Substring(0, at);
            }

            var values = new Dictionary<string, string>();
            var identifiers = new List<SystemIdentifier>();
            foreach(var line in data.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var at = line.IndexOf('=');
                var name = at > 0 ? line.Substring(0, at) : string.Empty;
                var value = line.Substring(at + 1);
                var identifier = name == "AuthorizedIdentifier" ? SystemIdentifier.Parse(value) : null;
                if(!WritableLicense.FieldNames.Contains(name) || name == "AuthorizedIdentifier" && identifier == null)
                    return Fail(LicenseError.CouldNotLoadLicense, $"Not a licence line: '{line}'.");

                if(identifier != null)
                    identifiers.Add(identifier);
                else
                    values[name] = value;
            }

            try
            {
                Func<string, int> number = n => values.TryGetValue(n, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
                Func<string, DateTime> date = n => values.TryGetValue(n, out var v) ? DateTime.Parse(v, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : DateTime.MinValue;
                var productId = number("ProductID");
                var optionId = number("ProdOptionID");
                var start = date("EffectiveStartDate");
                var end = date("EffectiveEndDate");
                var signed = date("SignatureDate");
                var trigger = number("TriggerCode");
                var user1 = number("UserDefinedNumber1");
                var user2 = number("UserDefinedNumber2");
                var user3 = number("UserDefinedNumber3");

                Product.ProductID = productId;
                ProductOption.ProdOptionID = optionId;
                ProductVersion = values.TryGetValue("ProductVersion", out var version) ? version : null;
                InstallationID = values.TryGetValue("InstallationID", out var installation) ? installation : null;
                EffectiveStartDate = start;
                EffectiveEndDate = end;
                SignatureDate = signed;
                TriggerCode = trigger;
                UserDefinedNumber1 = user1;
                UserDefinedNumber2 = user2;
                UserDefinedNumber3 = user3;
                AuthorizedIdentifiers.Clear();
                AuthorizedIdentifiers.AddRange(identifiers);
            }
            catch(Exception ex) when(ex is FormatException || ex is OverflowException)
            {
                return Fail(LicenseError.CouldNotLoadLicense, "A licence value is malformed.", ex);
            }

            LastError = null;
            return true;
        }

        /// <summary>
        /// Reads a licence file and loads it.
        /// </summary>
        /// <param name="path">The path of the licence file.</param>
        /// <returns>True if the file was read and loaded.</returns>
        public bool LoadFile(string path)
        {
            string data;
            try
            {
                data = File.ReadAllText(path);
            }
            catch(Exception ex) when(ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return Fail(LicenseError.CouldNotReadFile, $"Could not read the licence file '{path}'.", ex);
            }

            return Load(data);
        }

        /// <summary>
        /// The signature of a licence's text under the author's key.
        /// </summary>
        internal string Sign(string text)
        {
            using(var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(EncryptionKey.Key + "\n" + EncryptionKey.Envelope)))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        internal bool Fail(int number, string text, Exception exception = null)
        {
            LastError = new LicenseError(number, text, exception);
            return false;
        }
    }

    /// <summary>
    /// The product a licence is for.
    /// </summary>
    public class Product
    {
        /// <summary>Gets or sets the product identifier.</summary>
        public int ProductID { get; set; }
    }

    /// <summary>
    /// The product option a licence is for.
    /// </summary>
    public class ProductOption
    {
        /// <summary>Gets or sets the product option identifier.</summary>
        public int ProdOptionID { get; set; }
    }
}
