/*
 * Builds the product's license manager from two license sources, one activated over the internet
 * and one by phone. Both share one encryption key, product id and assembly version, and both keep
 * their files in the shared data directory. ConstructLicenseManager passes the resolver context to
 * SetupLicenses, which takes the application context and log manager from the container.
 */
using Syranex.Licensing;
using Syranex.Licensing.Models;
using Syranex.Logging;
using DryIoc;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Syranex.Ata.Validator.AppStartup
{
    public static class LicenseConfiguration
    {
        internal const string ProductName = "Syranex ATA Tag Assistant";
        internal const int ProductId = 6616;
        internal const string ActivationServiceUrl = "https://licensing.example/solo/webservices/XmlActivationService.asmx";
        internal const string LicenseServiceUrl = "https://licensing.example/solo/webservices/XmlLicenseService.asmx";
        internal const string DemoAlias1 = @"CLSID\{67c76923-1a5e-4ad0-924d-2cd7a1a01687}\{4215d7bc-890c-48ee-b71b-76adfef24650}";
        internal const string DemoAlias2 = @"CLSID\{8bdebec8-ad95-4733-b5ab-dea9538be3dd}\{a62632ef-0ac2-49fe-8e1f-1988bf9f54a7}";

        /// <summary>
        /// Shared by both license settings below, so both license kinds use the same key.
        /// </summary>
        internal static readonly EncryptionKey EncryptionKey =
            new EncryptionKey("<ENCRYPTION_KEY_PART_1>", "<ENCRYPTION_KEY_PART_2>");


        /// <summary>
        /// Takes a DryIoc resolver context, so it can serve as a container factory. SetupLicenses
        /// is an iterator, so none of its resolves or license constructions run here; they run only
        /// when LicenseManager enumerates the sequence.
        /// </summary>
        internal static LicenseManager ConstructLicenseManager(IResolverContext context)
        {
            var licenses = SetupLicenses(context);
            return new LicenseManager(ProductName, licenses);
        }

        /// <summary>
        /// Each enumeration resolves the services again and creates new license objects, internet
        /// first, then phone.
        /// </summary>
        private static IEnumerable<ILicense> SetupLicenses(IResolver context)
        {
            var appContext = context.Resolve<IApplicationContext>();
            var logManager = context.Resolve<ILogManager>();
            var assembly = Assembly.GetExecutingAssembly();
            var dataFolder = appContext.SharedDataDirectory;
            var productVersion = assembly.GetName().Version;

            // The collection initializer on ValidProdOptionIds adds 1186 to the collection the
            // Settings object already holds instead of assigning a new one.
            yield return new InternetActivatedLicense(new InternetActivatedLicense.Settings
            {
                EncryptionKey = EncryptionKey,
                LicensePath = Path.Combine(dataFolder, "license.lf"),
                ProductId = ProductId,
                ProductVersion = productVersion,
                ValidProdOptionIds = { 1186 },
                ActivationServiceUrl = ActivationServiceUrl,
                LicenseServiceUrl = LicenseServiceUrl,
            }, logManager);

            // Uses its own file, license-m.lf, so it never shares a path with the internet
            // license. ValidTriggerCodes is filled by adding to its existing collection, like
            // ValidProdOptionIds.
            yield return new PhoneActivatedLicense(new PhoneActivatedLicense.Settings
            {
                EncryptionKey = EncryptionKey,
                LicensePath = Path.Combine(dataFolder, "license-m.lf"),
                ProductId = ProductId,
                ProductVersion = productVersion,
                ValidTriggerCodes = { 42 },
                TriggerCodeSeed = 74055
            }, logManager);
        }

    }
}
