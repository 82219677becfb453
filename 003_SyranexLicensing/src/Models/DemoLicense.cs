using System;
using System.Collections.Generic;
using System.Linq;
using Syranex.Licensing.Extensions;
using Syranex.Licensing.Files;
using Syranex.Logging;
using com.softwarekey.Client.Licensing;
using com.softwarekey.Client.Utils;


namespace Syranex.Licensing.Models
{
    /// <summary>
    /// A license that can be used to provide products for a subset of time.
    /// </summary>
    /// <remarks>
    /// Handles configuring the PLUS SDK to be used with self-signed licenses.
    /// </remarks>
    public class DemoLicense : ILicense, IDemoProvider, IFeatureProvider
    {
        private readonly Settings _settings;
        private readonly AuthorEncryptionKey _encryptionKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="DemoLicense"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="logManager">The log manager.</param>
        /// <exception cref="ArgumentNullException">settings;Cannot be null.</exception>
        public DemoLicense(Settings settings, ILogManager logManager = null)
        {
            // The settings are cloned before checking so later changes by the caller cannot affect
            // this license; the copy is shallow, so RegistryAliases and EncryptionKey remain
            // shared.
            var cloned = settings?.Clone();
            if (cloned == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }
            _settings = cloned;
            // Verify throws for a missing key or path, a non-positive product id or a demo length
            // under 1, so every later step can rely on valid settings.
            _settings.Verify();

            // The key is converted once and shared by the license file and every registry alias.
            _encryptionKey = _settings.EncryptionKey.AsAuthorEncryptionKey();

            logManager = logManager ?? LogManager.Default;
            Log = logManager.GetLogger<DemoLicense>();

            LicenseFile = new SelfSignedLicenseFile(_encryptionKey, _settings.ProductId, $"{_settings.ProductVersion}", logManager);
            
            // Aliases must be added before Refresh, because loading prefers aliases over the file.
            foreach (var licenseAlias in GenerateRegistryAliases(_settings.RegistryAliases))
            {
                LicenseFile.AddAlias(licenseAlias);
            }
            // The constructor loads state right away, so IsStarted and the dates are valid as soon
            // as it returns.
            Refresh();
        }
        
        private ILog Log { get; }
        private SelfSignedLicenseFile LicenseFile { get; }
        
        private IEnumerable<SystemValidation> Validators
        {
            get
            {
                yield return new LicenseAliasValidation(LicenseFile);
                // -1 is passed as the identifier tolerance argument; its meaning is defined by the
                // SDK.
                yield return new SystemIdentifierValidation(LicenseFile.AuthorizedIdentifiers, LicenseFile.CurrentIdentifiers, -1);
                // A new sequence is yielded on every enumeration, so each Validate call builds
                // fresh validators against the current file state.
                yield return new LicenseEffectiveDateValidation(LicenseFile);
                yield return new LicenseProductValidation(LicenseFile, _settings.ProductId);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the demo license has been started.
        /// </summary>
        /// <value>
        /// <c>true</c> if this demo has been started; otherwise, <c>false</c>.
        /// </value>
        public bool IsStarted => LicenseFile.EffectiveStartDate != DateTime.MinValue;

        /// <summary>
        /// Gets a value indicating whether this demo is expired.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is expired; otherwise, <c>false</c>.
        /// </value>
        public bool IsExpired => DaysRemaining <= 0;

        /// <summary>
        /// Gets the number of days remaining on this demo.
        /// </summary>
        /// <remarks>
        /// If this demo has not yet been started, then it will return the length of the demo.
        /// </remarks>
        /// <value>
        /// The days remaining.
        /// </value>
        public int DaysRemaining
        {
            get
            {
                // Before the demo starts, the full configured length is reported, e.g. 30 for a
                // 30-day demo.
                if (!IsStarted)
                    return _settings.DemoLength;

                var currentDate = DateTime.UtcNow.Date;
                // Dates are compared at UTC day granularity; on the end date itself this returns
                // 0, so IsExpired becomes true.
                if (currentDate >= LicenseFile.EffectiveEndDate)
                    return 0;

                // For example, an end date of the 31st seen on the 21st gives 10 days.
                return (LicenseFile.EffectiveEndDate - currentDate).Days;
            }
        }

        /// <summary>
        /// Gets the expiration date of this demo license.
        /// </summary>
        /// <value>
        /// The expiration date.
        /// </value>
        public DateTime ExpirationDate => LicenseFile.EffectiveEndDate;

        /// <summary>
        /// Gets a value indicating whether this license is activated.
        /// </summary>
        /// <remarks>
        /// There is no way to activate this type of license, so it always returns <c>false</c>.
        /// </remarks>
        /// <value>
        /// <c>true</c> if this instance is activated; otherwise, <c>false</c>.
        /// </value>
        public bool IsActivated => false;

        /// <summary>
        /// Reloads the state of the demo from the syranex license file using the SWProtect SDK.
        /// </summary>
        public void Refresh()
        {
            Load();
        }

        /// <summary>
        /// Starts this demo.
        /// </summary>
        /// <remarks>
        /// Does nothing if the demo has already been started.
        /// </remarks>
        public void Start()
        {
            // An existing start date is never overwritten, so restarting cannot extend the trial.
            if (IsStarted)
            {
                Log.Debug("Demo was already started.");
                return;
            }

            var currentDate = DateTime.UtcNow.Date;
            // The product, version and dates are written to the file before saving, so the saved
            // license satisfies the product and effective-date validators.
            LicenseFile.Product.ProductID = _settings.ProductId;
            LicenseFile.ProductVersion = _settings.ProductVersion?.ToString();
            // The installation id is cleared because a demo is not tied to an activated
            // installation.
            LicenseFile.InstallationID = string.Empty;
            LicenseFile.EffectiveStartDate = currentDate;
            // UTC date plus the length, e.g. started on the 1st with 30 days, it ends on the 31st.
            LicenseFile.EffectiveEndDate = currentDate.AddDays(_settings.DemoLength);
            // Saving also writes the registry aliases, so deleting the file alone does not reset
            // the demo.
            LicenseFile.Save(_settings.LicensePath);

            Log.Info($"Demo started on {currentDate:d}. Set to expire on {LicenseFile.EffectiveEndDate:d}.");
        }

        /// <summary>
        /// Validates the current state of this license.
        /// </summary>
        /// <returns></returns>
        public LicenseValidationResult Validate()
        {
            // Every validator runs and all failures are collected rather than stopping at the
            // first, so the result lists every problem at once.
            var errors = Validators.Where(v => !v.Validate()).
                                    Select(v => v.LastError).
                                    Select(err => new LicenseError(err.ErrorNumber, err.ErrorString, err.ErrorException)).
                                    ToList();

            if (errors.Count > 0)
            {
                errors.ForEach(e => Log.DebugEx(e));
                Log.Error("License has validation errors.");
            }

            return new LicenseValidationResult(errors);
        }

        private void Load()
        {
            // Aliases take precedence; the file at LicensePath is read only when no alias holds
            // data.
            if (LoadFromAliases())
                return;

            Log.Debug("License loaded from file.");
            LicenseFile.LoadFile(_settings.LicensePath);
        }

        private bool LoadFromAliases()
        {
            if (LicenseFile.Aliases.Count == 0)
                return false;

            Log.Debug("Attempting to load license from aliases.");

            int savedCount, writableCount;
            // The alias counts are not used; this call refreshes each alias's state before the
            // newest is chosen.
            LicenseFile.CheckAliases(out savedCount, out writableCount);

            var newest = LicenseAlias.GetMostCurrentAlias(LicenseFile.Aliases);
            // A MinValue timestamp means no alias holds a stored license.
            if (newest.LastUpdated == DateTime.MinValue)
            {
                Log.Debug("No aliases found.");
                return false;
            }

            // The load result is not checked, so a bad alias still counts as loaded and is saved
            // back to the file.
            LicenseFile.Load(newest.Contents);
            Log.Debug("License populated from alias.");

            // save the license to the file path, if we had to read it from alias.
            LicenseFile.Save(_settings.LicensePath);
            // Returning true skips reading the file, because it was just overwritten from the
            // alias.
            return true;
        }

        private IEnumerable<LicenseAlias> GenerateRegistryAliases(IEnumerable<Tuple<Microsoft.Win32.RegistryHive, string>> registryAliases)
        {
            // Each tuple becomes a registry alias using its hive and value name, all encrypted
            // with the same author key.
            return registryAliases.Select(tuple => new LicenseWindowsRegistryAlias(tuple.Item2, _encryptionKey, true, tuple.Item1, "Version"));
        }

        /// <summary>
        /// The settings for the demo license.
        /// </summary>
        public class Settings
        {
            /// <summary>
            /// The path to the license file on the disk.
            /// </summary>
            public string LicensePath { get; set; }

            /// <summary>
            /// The product identifier.
            /// </summary>
            public int ProductId { get; set; }

            /// <summary>
            /// The product version.
            /// </summary>
            public Version ProductVersion { get; set; }

            /// <summary>
            /// The length of the demo in days.
            /// </summary>
            public int DemoLength { get; set; }

            /// <summary>
            /// The encryption key.
            /// </summary>
            public EncryptionKey EncryptionKey { get; set; }

            /// <summary>
            /// Gets the registry aliases for the demo license. Each tuple represents a Registry hive and value name to use.
            /// </summary>
            public List<Tuple<Microsoft.Win32.RegistryHive, string>> RegistryAliases { get; } = new List<Tuple<Microsoft.Win32.RegistryHive, string>>();

            /// <summary>
            /// Creates a shallow copy of this settings object.
            /// </summary>
            /// <returns>A copy of this settings object.</returns>
            internal Settings Clone()
            {
                // MemberwiseClone copies references, so the alias list is shared with the original
                // settings.
                return (Settings) MemberwiseClone();
            }

            internal void Verify()
            {
                // Each check throws before any key conversion or file access, so the constructor
                // fails fast on bad settings.
                if (EncryptionKey == null)
                {
                    throw new ArgumentNullException(nameof(EncryptionKey));
                }

                if (string.IsNullOrWhiteSpace(LicensePath))
                {
                    throw new ArgumentNullException(nameof(LicensePath));
                }

                if (ProductId <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(ProductId), "ProductId must be greater than 0.");
                }

                if (DemoLength < 1)
                {
                    throw new ArgumentOutOfRangeException(nameof(DemoLength), "DemoLength must be greater than 0.");
                }
            }
        }
    }
}
