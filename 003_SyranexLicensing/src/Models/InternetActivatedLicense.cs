using Syranex.Licensing.Extensions;
using Syranex.Logging;
using com.softwarekey.Client.Licensing;
using com.softwarekey.Client.Utils;
using com.softwarekey.Client.WebService.XmlActivationService;
using com.softwarekey.Client.WebService.XmlLicenseService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syranex.Licensing.Models
{
    /// <summary>
    /// Activated online with a license id and password. It can also read and update the customer's
    /// registration on the license service.
    /// </summary>
    public class InternetActivatedLicense : ILicense, IInternetActivationProvider
    {
        public InternetActivatedLicense(Settings settings,
            ILogManager logManager = null)
        {
            // Shallow copy, so ValidProdOptionIds is shared with the caller's settings.
            var s = settings?.Clone();
            if (s == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            _settings = s;
            _settings.Verify();

            _encryptionKey = _settings.EncryptionKey.AsAuthorEncryptionKey();

            logManager = logManager ?? LogManager.Default;
            Log = logManager.GetLogger<InternetActivatedLicense>();

            // Unlike the phone license, there are no registry backups, so a missing file means the
            // license is not activated.
            LicenseFile = new Files.SignedLicenseFile(_encryptionKey,
                _settings.ProductId,
                _settings.ProductVersion?.ToString(),
                logManager);

            Refresh();
        }

        public class Settings
        {
            public int ProductId { get; set; }
            public string LicensePath { get; set; }
            public string ActivationServiceUrl { get; set; }
            public Version ProductVersion { get; set; }
            public string LicenseServiceUrl { get; set; }

            /// <summary>
            /// An empty list accepts any product option, both in Validate and in
            /// GetRegistrationAsync.
            /// </summary>
            public List<int> ValidProdOptionIds { get; }
                = new List<int>();

            public EncryptionKey EncryptionKey { get; set; }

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

                if (string.IsNullOrWhiteSpace(ActivationServiceUrl))
                {
                    throw new ArgumentNullException(nameof(ActivationServiceUrl));
                }

                if (string.IsNullOrWhiteSpace(LicenseServiceUrl))
                {
                    throw new ArgumentNullException(nameof(LicenseServiceUrl));
                }
            }
        }

        private readonly Settings _settings;
        private readonly AuthorEncryptionKey _encryptionKey;
        private Files.SignedLicenseFile LicenseFile { get; }
        private ILog Log { get; }

        #region IInternetActivationProvider

        public void Refresh() => Load();

        /// <summary>
        /// Returns true immediately if already activated, without contacting the server. Connection
        /// exceptions are logged and rethrown. A rejected activation, or a failure to write the
        /// file, returns false.
        /// </summary>
        public async Task<bool> ActivateAsync(int licenseId, string password)
        {
            Log.Debug("Attempting to activate license. " +
                $"LicenseId: {licenseId}");

            // Because of this check, calling again does not replace the existing license.
            if (IsActivated)
            {
                Log.Debug("License is already activated.");
                return true;
            }

            using (var client = new XmlActivationService
            {
                Url = _settings.ActivationServiceUrl
            })
            {
                var activation = new ProtectionPlus.ActivateInstallationLicenseFileAsync(
                    client, _encryptionKey)
                {
                    LicenseID = licenseId,
                    Password = password,
                    ProductID = _settings.ProductId,
                    ActivationData = SystemIdentifier.GenerateActivationDataXml(
                        LicenseFile.CurrentIdentifiers),
                    RequireRegistration = true
                };

                if (_settings.ProductVersion != null)
                {
                    activation.ProductVersionNumber = _settings.ProductVersion;
                }

                try
                {
                    var result = await activation.CallWebServiceAsync()
                       .ConfigureAwait(false);
                    if (!result)
                    {
                        Log.DebugEx(activation.LastError,
                            $"Activation failed: {activation.ErrorMessage}");
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Unable to reach licensing server.", ex);
                    throw;
                }

                // Loaded into memory before writing. If the write fails, this instance still
                // reports activated until the next Refresh.
                LicenseFile.Load(activation.LicenseFileContents);

                try
                {
                    using (var writer =
                        new System.IO.StreamWriter(_settings.LicensePath))
                    {
                        // Writes the server's contents unchanged, so the file on disk matches what
                        // was just loaded.
                        await writer.WriteAsync(activation.LicenseFileContents);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Log.Error("Unable to write license file to " +
                        _settings.LicensePath, ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns null on a server-reported failure, a product id mismatch, or a product option
        /// that isn't allowed. Exceptions from the call are rethrown.
        /// </summary>
        public async Task<RegistrationData> GetRegistrationAsync(
            int licenseId,
            string password)
        {
            using (var client = new XmlLicenseService
            {
                Url = _settings.LicenseServiceUrl
            })
            {
                var infoCheck = new ProtectionPlus.InfoCheckAsync(client)
                {
                    LicenseID = licenseId,
                    Password = password
                };

                try
                {
                    var result = await infoCheck.CallWebServiceAsync()
                        .ConfigureAwait(false);
                    if (!result)
                    {
                        Log.Error("Unable to check the status of the license.");
                        Log.DebugEx(infoCheck.LastError);
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Unable to reach licensing server.", ex);
                    throw;
                }

                // Stops registration data for another product's license from being returned under
                // this product.
                if (_settings.ProductId != infoCheck.ProductID)
                {
                    Log.Error($"Product id {infoCheck.ProductID} reported by server " +
                        $"doesn't match this product's id {_settings.ProductId}");
                    return null;
                }

                if (_settings.ValidProdOptionIds.Count > 0 &&
                    !_settings.ValidProdOptionIds.Contains(infoCheck.ProdOptionID))
                {
                    Log.Error($"ProdOptionID {infoCheck.ProdOptionID} reported by server " +
                        "isn't in the list of valid option ids.");
                    return null;
                }

                return new RegistrationData
                {
                    Company = infoCheck.Company,
                    FirstName = infoCheck.FirstName,
                    LastName = infoCheck.LastName,
                    Address1 = infoCheck.Address1,
                    Address2 = infoCheck.Address2,
                    City = infoCheck.City,
                    State = infoCheck.StateProvince,
                    PostalCode = infoCheck.PostalCode.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Country = infoCheck.Country,
                    Phone = infoCheck.Phone.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Fax = infoCheck.Fax.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Email = infoCheck.Email
                };
            }
        }

        /// <summary>
        /// Returns false if the server rejects the update. Transport exceptions are rethrown.
        /// Fields in data are sent as they are, including nulls.
        /// </summary>
        public async Task<bool> UpdateRegistrationAsync(int licenseId,
            string password,
            RegistrationData data)
        {
            using (var client = new XmlLicenseService
            {
                Url = _settings.LicenseServiceUrl
            })
            {
                var update = new ProtectionPlus.UpdateRegistrationAsync(client)
                {
                    LicenseID = licenseId,
                    Password = password,
                    Company = data.Company,
                    FirstName = data.FirstName,
                    LastName = data.LastName,
                    Country = data.Country,
                    StateProvince = data.State,
                    City = data.City,
                    Address1 = data.Address1,
                    Address2 = data.Address2,
                    PostalCode = data.PostalCode,
                    Phone = data.Phone,
                    Fax = data.Fax,
                    Email = data.Email
                };

                try
                {
                    var result = await update.CallWebServiceAsync()
                        .ConfigureAwait(false);
                    if (!result)
                    {
                        Log.Error("Unable to update the customer registration for license.");
                        Log.DebugEx(update.LastError);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Unable to reach licensing server.", ex);
                    throw;
                }

                return true;
            }
        }

        #endregion

        #region ILicense

        public bool IsActivated =>
            !string.IsNullOrWhiteSpace(LicenseFile.InstallationID);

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

            // Skipped when no option ids are configured.
            if (_settings.ValidProdOptionIds.Count > 0 &&
                !_settings.ValidProdOptionIds.Contains(
                    LicenseFile.ProductOption.ProdOptionID))
            {
                errors.Add(new LicenseError(
                    9022,
                    "The product option is invalid."));
            }

            if (errors.Count > 0)
            {
                errors.ForEach(e => Log.DebugEx(e));
                Log.Error("License has validation errors.");
            }

            return new LicenseValidationResult(errors);
        }

        /// <summary>
        /// On failure, the error is logged at debug level only, and the license stays unactivated.
        /// </summary>
        private void Load()
        {
            Log.Debug("Loading license from file system.");
            if (!LicenseFile.LoadFile(_settings.LicensePath))
            {
                Log.DebugEx(LicenseFile.LastError,
                    "Unable to load license file.");
                return;
            }
            Log.Debug("License loaded.");
        }

        #endregion
    }
}
