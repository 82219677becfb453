using Syranex.Licensing.Extensions;
using Syranex.Logging;
using com.softwarekey.Client.Compatibility.ProtectionPLUS4;
using com.softwarekey.Client.Licensing;
using com.softwarekey.Client.Utils;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Licensing.Models
{
    /// <summary>
    /// Licensed by phone. The user reads out the session code and computer id, receives an
    /// activation code, and the license is saved only if the derived trigger code is one of the
    /// allowed values. The file is backed up under registry aliases.
    /// </summary>
    public class PhoneActivatedLicense : ILicense, IPhoneActivationProvider
    {
        /// <summary>
        /// Throws if settings is null or fails Verify. It also loads any existing license, or
        /// restores it from a backup, before returning.
        /// </summary>
        public PhoneActivatedLicense(Settings settings,
            ILogManager logManager = null)
        {
            // Copy settings and verify
            var s = settings?.Clone();
            if (s == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            _settings = s;
            _settings.Verify();

            // Reads the key from the caller's settings object, not from the checked copy. Both
            // hold the same reference right after cloning.
            _encryptionKey = settings.EncryptionKey.AsAuthorEncryptionKey();

            logManager = logManager ?? LogManager.Default;
            Log = logManager.GetLogger<PhoneActivatedLicense>();

            LicenseFile = new Files.SelfSignedLicenseFile(_encryptionKey,
                _settings.ProductId,
                $"{_settings.ProductVersion}",
                logManager);

            // The aliases must be added before ResetSessionCode and Refresh, because Load falls
            // back to them when the license file is missing.
            var aliases = GenerateRegistryAliases(_settings.RegistryAliases);
            foreach (var alias in aliases)
            {
                LicenseFile.AddAlias(alias);
            }

            ResetSessionCode();
            // Computed once from the current machine's identifiers, so it stays fixed for the life
            // of the instance. The session code, by contrast, can be regenerated.
            ComputerId = PLUS4Methods.GenerateUserCode2Value(LicenseFile.CurrentIdentifiers);

            Refresh();
        }

        public class Settings
        {
            public string LicensePath { get; set; }
            public int ProductId { get; set; }
            public Version ProductVersion { get; set; }
            public int TriggerCodeSeed { get; set; }

            /// <summary>
            /// Each entry must be in 1..99, and the list must not be empty.
            /// </summary>
            public List<int> ValidTriggerCodes { get; }
                = new List<int>();
            /// <summary>
            /// Each entry gives a hive and the key path for one registry backup of the license.
            /// </summary>
            public List<Tuple<RegistryHive, string>> RegistryAliases { get; }
                = new List<Tuple<RegistryHive, string>>();
            public EncryptionKey EncryptionKey { get; set; }

            /// <summary>
            /// Shallow copy. The two list properties are shared with the original.
            /// </summary>
            internal Settings Clone() => (Settings)MemberwiseClone();

            internal void Verify()
            {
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
                    throw new ArgumentOutOfRangeException(nameof(ProductId),
                        "ProductId must be greater than 0.");
                }

                if (ValidTriggerCodes.Count == 0)
                {
                    throw new ArgumentException(
                        "ValidTriggerCodes must contain atleast one value.",
                        nameof(ValidTriggerCodes));
                }

                if (ValidTriggerCodes.Any(code => code < 1 || code > 99))
                {
                    throw new ArgumentOutOfRangeException(nameof(ValidTriggerCodes),
                        "All trigger codes must be between 1 and 99.");
                }

                if (TriggerCodeSeed <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(TriggerCodeSeed),
                        "TriggerCodeSeed must be greater than 0.");
                }
            }
        }

        private readonly Settings _settings;
        private readonly AuthorEncryptionKey _encryptionKey;
        private ILog Log { get; }
        private Files.SelfSignedLicenseFile LicenseFile { get; }

        #region ILicense

        /// <summary>
        /// True once a non-blank installation id is present. It does not check validity; call
        /// Validate for that.
        /// </summary>
        public bool IsActivated =>
            !string.IsNullOrWhiteSpace(LicenseFile.InstallationID);

        public void Refresh() => Load();

        /// <summary>
        /// Lazily yields the library checks: machine identifiers must match the authorized ones,
        /// and the product must match ProductId.
        /// </summary>
        private IEnumerable<SystemValidation> Validators
        {
            get
            {
                yield return new SystemIdentifierValidation(
                    LicenseFile.AuthorizedIdentifiers,
                    LicenseFile.CurrentIdentifiers);

                yield return new LicenseProductValidation(LicenseFile,
                    _settings.ProductId);
            }
        }

        /// <summary>
        /// Gathers every failure rather than stopping at the first one. The result is empty only if
        /// the identifiers, product, installation id and trigger code all pass.
        /// </summary>
        public LicenseValidationResult Validate()
        {
            var errors = (from e in (from v in Validators
                                     where !v.Validate()
                                     select v.LastError)
                          select new LicenseError(
                              e.ErrorNumber,
                              e.ErrorString,
                              e.ErrorException))
                .ToList();

            if (string.IsNullOrWhiteSpace(LicenseFile.InstallationID))
            {
                errors.Add(new LicenseError(
                    (int)SoftwareKeyErrorCode.InstallationidRequired,
                    "License is not activated."));
            }

            // A license whose stored trigger code has been dropped from ValidTriggerCodes becomes
            // invalid, even though it was activated earlier.
            if (!_settings.ValidTriggerCodes.Contains(
                LicenseFile.TriggerCode))
            {
                errors.Add(new LicenseError(
                    (int)SoftwareKeyErrorCode.TriggerCodeInvalid,
                    "The license's trigger code is invalid."));
            }

            if (errors.Count > 0)
            {
                errors.ForEach(e => Log.DebugEx(e));
                Log.Error("License has validation errors.");
            }

            return new LicenseValidationResult(errors);
        }

        #endregion

        #region IPhoneActivationProvider

        public int SessionCode { get; private set; }
        public int ComputerId { get; }

        /// <summary>
        /// Returns false without touching the file when the trigger code is rejected. The
        /// activation code is checked against the current SessionCode, so calling ResetSessionCode
        /// after the code was issued makes that code fail.
        /// </summary>
        public bool Activate(int activationCode)
        {
            Log.Debug("Attempting to activate license. " +
                $"ActivationCode: {activationCode}; " +
                $"UserCode1: {SessionCode}; UserCode2: {ComputerId}");

            // The trigger code is derived from all four inputs. A different seed or session code
            // gives a different result for the same activation code.
            var calculatedTriggerCode = PLUS4Methods.TCode(activationCode,
                SessionCode,
                ComputerId,
                _settings.TriggerCodeSeed);
            if (!_settings.ValidTriggerCodes.Contains(calculatedTriggerCode))
            {
                Log.Error("Activation failed with invalid trigger code. " +
                    $"Allowed codes: [{string.Join(",", _settings.ValidTriggerCodes)}]; " +
                    $"Actual: {calculatedTriggerCode}");
                return false;
            }
            Log.Debug("Activation code was valid.");

            LicenseFile.Product.ProductID = _settings.ProductId;
            LicenseFile.ProductVersion = _settings.ProductVersion?.ToString();
            // A fresh id on every successful call, so reactivating overwrites the previous
            // installation id.
            LicenseFile.InstallationID = Guid.NewGuid().ToString("D");
            LicenseFile.SignatureDate = DateTime.UtcNow.Date;
            LicenseFile.TriggerCode = calculatedTriggerCode;
            // These three store the values that produced the trigger code, so the activation can
            // be traced later.
            LicenseFile.UserDefinedNumber1 = activationCode;
            LicenseFile.UserDefinedNumber2 = SessionCode;
            LicenseFile.UserDefinedNumber3 = ComputerId;
            // Appends rather than replaces, so identifiers from an earlier activation remain
            // authorized.
            LicenseFile.AuthorizedIdentifiers.AddRange(LicenseFile.CurrentIdentifiers);

            LicenseFile.Save(_settings.LicensePath);
            Log.Info("License has been activated.");

            return true;
        }

        /// <summary>
        /// Invalidates any activation code issued for the previous session code.
        /// </summary>
        public void ResetSessionCode() =>
            SessionCode = PLUS4Methods.GenerateUserCode1Value();

        #endregion

        #region Private Methods

        /// <summary>
        /// Prefers the file on disk. If it won't load, the newest registry backup is restored to
        /// both the file and the aliases. With no aliases, or no backup ever written, the license
        /// simply stays unactivated.
        /// </summary>
        private void Load()
        {
            Log.Debug("Attempting to load license file: " +
                $"{_settings.LicensePath}");
            if (LicenseFile.LoadFile(_settings.LicensePath))
            {
                Log.Debug($"License loaded.");
                // Refreshes the registry backups from the file that was loaded successfully.
                LicenseFile.WriteAliases(out var cl, out var rw);
                return;
            }

            // Could not load license file. Check registry.
            Log.Debug("Failed to load license from file system.");
            if (LicenseFile.Aliases.Count == 0)
            {
                return;
            }

            Log.Debug("Attempting to load from backups.");
            LicenseFile.CheckAliases(out _, out _);
            var mostCurrentAlias =
                LicenseAlias.GetMostCurrentAlias(LicenseFile.Aliases);
            // MinValue is what the lookup reports when no alias has ever been written.
            if (mostCurrentAlias.LastUpdated == DateTime.MinValue)
            {
                Log.Debug($"No backups exist. License couldn't be loaded.");
                return;
            }

            // Restore the file system license from the registry.
            LicenseFile.Load(mostCurrentAlias.Contents);
            Log.Debug("License loaded from backups.");
            LicenseFile.WriteAliases(out var licensesRead, out var licensesWritten);
            LicenseFile.WriteLicenseFile(_settings.LicensePath);
            Log.Debug("License backup copied to license file.");
        }

        private IEnumerable<LicenseAlias> GenerateRegistryAliases(
            IEnumerable<Tuple<RegistryHive, string>> registryAliases)
        {
            // Item1 is the hive and Item2 is the key path. Each backup is encrypted with the same
            // author key as the file.
            return registryAliases.Select(tuple =>
                new LicenseWindowsRegistryAlias(tuple.Item2,
                    _encryptionKey,
                    true,
                    tuple.Item1,
                    "Version"));
        }

        #endregion
    }
}
