using Syranex.Licensing.Extensions;
using Syranex.Logging;
using com.softwarekey.Client.Licensing;
using System.IO;
using com.softwarekey.Client.Utils;
using System;


namespace Syranex.Licensing.Files
{
    /// <summary>
    /// A license that uses the author's encryption key to sign itself.
    /// </summary>
    internal class SelfSignedLicenseFile : WritableLicense
    {
        /// <summary>
        /// Writing logs through this logger keeps load and save failures visible, since the SDK
        /// reports them only through LastError.
        /// </summary>
        private readonly ILog _log;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelfSignedLicenseFile"/> class.
        /// </summary>
        /// <param name="encryptionKey">The encryption key.</param>
        /// <param name="productId">The product identifier.</param>
        /// <param name="productVersion">The product version.</param>
        /// <param name="logManager">The log manager.</param>
        internal SelfSignedLicenseFile(AuthorEncryptionKey encryptionKey, int productId, string productVersion, ILogManager logManager = null)
            : base(encryptionKey, true, true, productId, productVersion, LicenseConstants.SystemIdentifierAlgorithms)
        {
            // Falls back to the default log manager so callers may omit it.
            logManager = logManager ?? LogManager.Default;
            _log = logManager.GetLogger<SelfSignedLicenseFile>();
        }

        /// <summary>
        /// Loads the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public override bool Load(string data)
        {
            // The SDK does the parsing and signature checking; this override only adds logging
            // around the result.
            var val = base.Load(data);

            if (!val)
            {
                _log.DebugEx(LastError);
                _log.Error("Failed to load license data.");
            }

            return val;
        }

        /// <summary>
        /// Saves the specified license path.
        /// </summary>
        /// <param name="licensePath">The license path.</param>
        internal void Save(string licensePath)
        {
            // Aliases are written before the file, so the registry copies are updated even if the
            // file write then throws.
            SaveAliases();
            SaveLicenseFile(licensePath);
        }

        private void SaveLicenseFile(string licensePath)
        {
            string writableLicense = null;
            // When content cannot be produced, nothing is written and no exception is raised; the
            // failure is only logged at debug level.
            if (!GetWritableLicenseFile(ref writableLicense))
            {
                _log.DebugEx(LastError, "Couldn't get writable license content.");
                return;
            }
            try
            {
                File.WriteAllText(licensePath, writableLicense);
            }
            catch (Exception ex)
            {
                _log.Error($"Couldn't write license to file: {licensePath}", ex);
                // The write failure is logged and then rethrown so the caller knows the license
                // file was not saved.
                throw;
            }

        }

        private void SaveAliases()
        {
            int savedCount, writableCount;
            // An alias write failure is logged and swallowed, so saving the file still goes ahead.
            if (!WriteAliases(out savedCount, out writableCount))
            {
                _log.DebugEx(LastError, "Unable to write license aliases.");
                return;
            }

            // Fewer aliases saved than writable is logged without failing, so a partial save still
            // counts as done.
            if (savedCount != writableCount)
            {
                _log.Debug("Failed to write all alias files.");
            }
        }
    }
}
