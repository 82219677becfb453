// Stand-in for the licensing client's writable licence (stubs/LicensingClientStandIn): it writes the
// licence's fields as a plain text file of "Name=Value" lines (dates in round-trip form, one
// "AuthorizedIdentifier=Type:Value" line per identifier) and keeps copies of it in licence aliases.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using com.softwarekey.Client.Utils;

namespace com.softwarekey.Client.Licensing
{
    /// <summary>
    /// A licence the application itself writes, with copies in aliases.
    /// </summary>
    public class WritableLicense : License
    {
        internal static readonly string[] FieldNames =
        {
            "ProductID", "ProdOptionID", "ProductVersion", "InstallationID", "EffectiveStartDate", "EffectiveEndDate",
            "SignatureDate", "TriggerCode", "UserDefinedNumber1", "UserDefinedNumber2", "UserDefinedNumber3", "AuthorizedIdentifier"
        };

        /// <inheritdoc />
        public WritableLicense(AuthorEncryptionKey encryptionKey, bool signed, bool encrypted, int productId, string productVersion, List<SystemIdentifierAlgorithm> identifierAlgorithms)
            : base(encryptionKey, signed, encrypted, productId, productVersion, identifierAlgorithms)
        {
        }

        /// <summary>
        /// Gets the aliases that keep copies of this licence.
        /// </summary>
        public List<LicenseAlias> Aliases { get; } = new List<LicenseAlias>();

        /// <summary>
        /// Adds an alias to keep a copy of this licence.
        /// </summary>
        /// <param name="alias">The alias.</param>
        public void AddAlias(LicenseAlias alias)
        {
            Aliases.Add(alias);
        }

        /// <summary>
        /// Reads every alias again.
        /// </summary>
        /// <param name="withData">The number of aliases that hold a licence.</param>
        /// <param name="checkedCount">The number of aliases read.</param>
        /// <returns>True if every alias holds a licence.</returns>
        public bool CheckAliases(out int withData, out int checkedCount)
        {
            withData = Aliases.Count(alias => alias.Read());
            checkedCount = Aliases.Count;
            return withData == checkedCount;
        }

        /// <summary>
        /// Writes this licence, stamped with the current time, to every alias.
        /// </summary>
        /// <param name="written">The number of aliases written.</param>
        /// <param name="writable">The number of aliases tried.</param>
        /// <returns>False if there are aliases and none could be written.</returns>
        public bool WriteAliases(out int written, out int writable)
        {
            var contents = ToText();
            var stamp = DateTime.UtcNow;
            written = Aliases.Count(alias => alias.Write(contents, stamp));
            writable = Aliases.Count;
            if(writable > 0 && written == 0)
                return Fail(LicenseError.CouldNotWriteFile, "No licence alias could be written.");

            return true;
        }

        /// <summary>
        /// Gets the text of the licence file for this licence.
        /// </summary>
        /// <param name="contents">Receives the text.</param>
        /// <returns>True if the text was made.</returns>
        public bool GetWritableLicenseFile(ref string contents)
        {
            contents = ToText();
            return true;
        }

        /// <summary>
        /// Writes this licence to a licence file.
        /// </summary>
        /// <param name="path">The path of the licence file.</param>
        /// <returns>True if the file was written.</returns>
        public bool WriteLicenseFile(string path)
        {
            try
            {
                File.WriteAllText(path, ToText());
                return true;
            }
            catch(Exception ex) when(ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return Fail(LicenseError.CouldNotWriteFile, $"Could not write the licence file '{path}'.", ex);
            }
        }

        internal string ToText()
        {
            Func<DateTime, string> date = d => d.ToString("o", CultureInfo.InvariantCulture);
            var values = new object[]
            {
                Product.ProductID, ProductOption.ProdOptionID, ProductVersion, InstallationID, date(EffectiveStartDate), date(EffectiveEndDate),
                date(SignatureDate), TriggerCode, UserDefinedNumber1, UserDefinedNumber2, UserDefinedNumber3
            };
            var text = new StringBuilder();
            for(var i = 0; i < values.Length; i++)
            {
                if(values[i] != null)
                    text.Append(FieldNames[i]).Append('=').Append(Convert.ToString(values[i], CultureInfo.InvariantCulture)).Append('\n');
            }
            foreach(var identifier in AuthorizedIdentifiers)
            {
                text.Append("AuthorizedIdentifier=").Append(identifier).Append('\n');
            }
            if(Signed)
            {
                var signature = Sign(text.ToString());
                text.Append("Signature=").Append(signature).Append('\n');
            }

            return text.ToString();
        }
    }
}
