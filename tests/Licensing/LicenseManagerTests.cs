using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using com.softwarekey.Client.Licensing;
using com.softwarekey.Client.Utils;
using com.softwarekey.Client.Utils.Exceptions;
using Syranex.Licensing;
using Syranex.Licensing.Models;
using Syranex.Logging;
using Syranex.Logging.Basic;
using Xunit;

namespace Syranex.Tests.Licensing
{
    /// <summary>
    /// Each test gets its own temp folder, deleted on Dispose, so licence files written by one test
    /// never reach another.
    /// </summary>
    public class LicenseManagerTests : IDisposable
    {
        private const int ProductId = 6616;
        private static readonly EncryptionKey Key = new EncryptionKey("<PART_1>", "<PART_2>");
        private static readonly ILogManager Logs = new LogManager(new NoOpLoggerFactory());
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private string OnlinePath => Path.Combine(_dir, "license.lf");
        private string PhonePath => Path.Combine(_dir, "license-m.lf");
        private string DemoPath => Path.Combine(_dir, "demo.lf");

        /// <summary>
        /// Both service URLs use the reserved .invalid domain, which never resolves, so online
        /// activation cannot reach a server.
        /// </summary>
        private LicenseManager Manager() => new LicenseManager("Test", new ILicense[]
        {
            new InternetActivatedLicense(new InternetActivatedLicense.Settings
            {
                EncryptionKey = Key, LicensePath = OnlinePath, ProductId = ProductId, ValidProdOptionIds = { 1186 },
                ActivationServiceUrl = "https://licensing.invalid/activation", LicenseServiceUrl = "https://licensing.invalid/license"
            }, Logs),
            new PhoneActivatedLicense(new PhoneActivatedLicense.Settings
            {
                EncryptionKey = Key, LicensePath = PhonePath, ProductId = ProductId, ValidTriggerCodes = { 42 }, TriggerCodeSeed = 74055
            }, Logs),
        });

        /// <summary>
        /// Each call builds a new manager on the same demo file, so a later provider sees only what
        /// an earlier one wrote to disk.
        /// </summary>
        private IDemoProvider Demo() => new LicenseManager("Test", new ILicense[]
        {
            new DemoLicense(new DemoLicense.Settings { EncryptionKey = Key, LicensePath = DemoPath, ProductId = ProductId, DemoLength = 30 }, Logs)
        }).GetProvider<IDemoProvider>();

        [Fact]
        public void ValidateLicensesWithoutLicenseFilesLeavesNoActivatedLicense()
        {
            var manager = Manager();
            manager.ValidateLicenses();

            Assert.False(manager.HasActivatedLicense);
            // With neither licence file present, both licences count as invalid, and each reports
            // error code 9009.
            Assert.Equal(2, manager.InvalidLiceses.Count());
            Assert.All(manager.Licenses, license =>
                Assert.Contains(manager.GetValidationResult(license).Errors, e => e.ErrorCode == 9009));
        }

        [Fact]
        public async Task OnlineActivationIsRefusedAndWritesNoLicense()
        {
            var manager = Manager();
            var online = manager.GetProvider<IInternetActivationProvider>();

            await Assert.ThrowsAsync<LicenseServerUnavailableException>(() => online.ActivateAsync(1234, "password"));

            Assert.False(online.IsActivated);
            Assert.False(File.Exists(OnlinePath));
            manager.ValidateLicenses();
            Assert.False(manager.HasActivatedLicense);
        }

        [Fact]
        public void PhoneActivationRefusesEveryCode()
        {
            var phone = Manager().GetProvider<IPhoneActivationProvider>();

            // Even 42, the one valid trigger code in the settings, is refused, as are the
            // provider's own session code and computer id.
            Assert.All(new[] { 0, 42, phone.SessionCode, phone.ComputerId, int.MaxValue }, code => Assert.False(phone.Activate(code)));

            Assert.False(phone.IsActivated);
            Assert.False(File.Exists(PhonePath));
        }

        [Fact]
        public void DemoStartsCountsItsDaysAndExpiresAfterItsEndDate()
        {
            var demo = Demo();
            Assert.False(demo.IsStarted);
            Assert.Equal(30, demo.DaysRemaining);

            demo.Start();
            Assert.True(demo.IsStarted);
            // The end date is the UTC date of Start plus DemoLength, so 30 days from today.
            Assert.Equal(DateTime.UtcNow.Date.AddDays(30), demo.ExpirationDate);
            // A fresh provider reads the file Start wrote, so on the first day 30 days still
            // remain.
            Assert.Equal(30, Demo().DaysRemaining);

            // Licence files are signed, so the trial that has run out is written with the test's own key.
            var trial = new WritableLicense(new AuthorEncryptionKey(Key.EnvelopeKey, Key.Envelope, false), true, true, ProductId, null,
                new List<SystemIdentifierAlgorithm> { new BiosUuidIdentifierAlgorithm() })
            {
                // Started 31 days ago and ended yesterday, so this trial is over whatever today's
                // date is.
                EffectiveStartDate = DateTime.UtcNow.Date.AddDays(-31), EffectiveEndDate = DateTime.UtcNow.Date.AddDays(-1)
            };
            // This overwrites the file Start wrote, so the next provider reads the expired trial.
            Assert.True(trial.WriteLicenseFile(DemoPath));

            var expired = Demo();
            Assert.True(expired.IsStarted);
            Assert.True(expired.IsExpired);
            // After expiry DaysRemaining is 0, not negative.
            Assert.Equal(0, expired.DaysRemaining);
            Assert.Contains(expired.Validate().Errors, e => e.ErrorCode == 9203);
        }
    }
}
