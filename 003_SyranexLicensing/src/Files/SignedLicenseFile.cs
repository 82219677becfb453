using Syranex.Licensing.Extensions;
using Syranex.Logging;
using com.softwarekey.Client.Licensing;
using com.softwarekey.Client.Utils;


namespace Syranex.Licensing.Files
{
    /// <summary>
    /// Reads a license from the disk.
    /// </summary>
	internal class SignedLicenseFile : License
    {
        /// <summary>
        /// Failures reported by the SDK are logged through this logger after loading.
        /// </summary>
        private readonly ILog _log;

        /// <summary>
        /// Initializes a new instance of the <see cref="SignedLicenseFile"/> class.
        /// </summary>
        /// <param name="encryptionKey">The encryption key.</param>
        /// <param name="productId">The product identifier.</param>
        /// <param name="productVersion">The product version.</param>
        /// <param name="logManager">The log manager.</param>
        internal SignedLicenseFile(AuthorEncryptionKey encryptionKey, int productId, string productVersion, ILogManager logManager = null)
            : base(encryptionKey, true, true, productId, productVersion, LicenseConstants.SystemIdentifierAlgorithms)
        {
            logManager = logManager ?? LogManager.Default;
            _log = logManager.GetLogger<SignedLicenseFile>();
        }

        /// <summary>
        /// Loads the specified license data.
        /// </summary>
        /// <param name="data">The license data.</param>
        /// <returns>True if successfully loaded, False otherwise.</returns>
        public override bool Load(string data)
        {
            // Signature and content checks happen in the SDK load; a false result leaves details
            // in LastError.
            var val = base.Load(data);
            if (!val)
            {
                _log.Error("Failed to load license data.");
                _log.DebugEx(LastError);
            }

            return val;
        }
    }
}
