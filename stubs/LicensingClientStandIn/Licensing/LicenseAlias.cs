// Stand-in for the licensing client's licence aliases (stubs/LicensingClientStandIn): copies of a licence
// kept elsewhere, each stamped with when it was written. The registry alias stores its copy as plain
// text in one registry value: the stamp in round-trip form, a line break, then the licence text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using com.softwarekey.Client.Utils;
using Microsoft.Win32;

namespace com.softwarekey.Client.Licensing
{
    /// <summary>
    /// A copy of a licence kept apart from the licence file.
    /// </summary>
    public abstract class LicenseAlias
    {
        /// <summary>
        /// Gets when the copy was written; <see cref="DateTime.MinValue"/> when the alias holds none.
        /// </summary>
        public DateTime LastUpdated { get; private set; } = DateTime.MinValue;

        /// <summary>
        /// Gets the licence text of the copy; null when the alias holds none.
        /// </summary>
        public string Contents { get; private set; }

        /// <summary>
        /// Gets the alias holding the newest copy; when none holds one, an alias whose
        /// <see cref="LastUpdated"/> is <see cref="DateTime.MinValue"/>.
        /// </summary>
        /// <param name="aliases">The aliases, at least one.</param>
        /// <returns>The newest alias; never null.</returns>
        public static LicenseAlias GetMostCurrentAlias(IEnumerable<LicenseAlias> aliases)
        {
            var list = aliases.ToList();
            if(list.Count == 0)
                throw new ArgumentException("At least one alias is needed.", nameof(aliases));

            return list.Aggregate((newest, alias) => alias.LastUpdated > newest.LastUpdated ? alias : newest);
        }

        /// <summary>
        /// Reads the copy; an alias that holds none reads as empty.
        /// </summary>
        /// <returns>True if the alias holds a copy.</returns>
        internal bool Read()
        {
            var stored = ReadStored();
            var lineEnd = stored?.IndexOf('\n') ?? -1;
            DateTime stamp;
            if(lineEnd <= 0 || !DateTime.TryParse(stored.Substring(0, lineEnd), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out stamp))
            {
                LastUpdated = DateTime.MinValue;
                Contents = null;
                return false;
            }

            LastUpdated = stamp;
            Contents = stored.Substring(lineEnd + 1);
            return true;
        }

        /// <summary>
        /// Writes a copy of a licence.
        /// </summary>
        /// <returns>True if it was written.</returns>
        internal bool Write(string contents, DateTime stamp)
        {
            if(!WriteStored(stamp.ToString("o", CultureInfo.InvariantCulture) + "\n" + contents))
                return false;

            LastUpdated = stamp;
            Contents = contents;
            return true;
        }

        internal abstract string ReadStored();

        internal abstract bool WriteStored(string value);
    }

    /// <summary>
    /// A licence alias in a value of the Windows registry. Where the system has no registry it reads as
    /// empty and cannot be written.
    /// </summary>
    public class LicenseWindowsRegistryAlias : LicenseAlias
    {
        private readonly string _keyPath;
        private readonly bool _createKey;
        private readonly RegistryHive _hive;
        private readonly string _valueName;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseWindowsRegistryAlias"/> class.
        /// </summary>
        /// <param name="keyPath">The path of the registry key under the hive.</param>
        /// <param name="encryptionKey">The author's key (kept opaque; the copy is plain text).</param>
        /// <param name="createKey">Whether writing creates the key when it is missing.</param>
        /// <param name="hive">The registry hive.</param>
        /// <param name="valueName">The name of the registry value.</param>
        public LicenseWindowsRegistryAlias(string keyPath, AuthorEncryptionKey encryptionKey, bool createKey, RegistryHive hive, string valueName)
        {
            _keyPath = keyPath;
            EncryptionKey = encryptionKey;
            _createKey = createKey;
            _hive = hive;
            _valueName = valueName;
        }

        internal AuthorEncryptionKey EncryptionKey { get; }

        internal override string ReadStored()
        {
            if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return null;

            try
            {
                using(var root = RegistryKey.OpenBaseKey(_hive, RegistryView.Default))
                using(var key = root.OpenSubKey(_keyPath))
                {
                    return key?.GetValue(_valueName) as string;
                }
            }
            catch(Exception ex) when(ex is System.Security.SecurityException || ex is UnauthorizedAccessException || ex is System.IO.IOException)
            {
                return null;
            }
        }

        internal override bool WriteStored(string value)
        {
            if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return false;

            try
            {
                using(var root = RegistryKey.OpenBaseKey(_hive, RegistryView.Default))
                using(var key = _createKey ? root.CreateSubKey(_keyPath) : root.OpenSubKey(_keyPath, true))
                {
                    if(key == null)
                        return false;

                    key.SetValue(_valueName, value, RegistryValueKind.String);
                    return true;
                }
            }
            catch(Exception ex) when(ex is System.Security.SecurityException || ex is UnauthorizedAccessException || ex is System.IO.IOException)
            {
                return false;
            }
        }
    }
}
