/*
 * Holds the application settings read from XML: an admin password, the barcode parsers keyed by
 * name, and an ordered list of barcode verification rules. CreateFromXml builds the token
 * replacers and input transforms once and hands both lists to every BarcodeParser it creates. It
 * then builds the verification rules through a factory and passes everything to the constructor,
 * which wraps the collections read-only.
 */
using Syranex.Ata.Spec.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Model
{
    public class ApplicationConfiguration
    {
        /// <summary>
        /// Each argument is optional. Null collections become empty, and a null password becomes an
        /// empty string.
        /// </summary>
        public ApplicationConfiguration(string adminPassword = null, IEnumerable<BarcodeParser> barcodeParsers = null, IEnumerable<IBarcodeVerificationRule> barcodeVerifications = null)
        {
            barcodeParsers = barcodeParsers ?? Enumerable.Empty<BarcodeParser>();
            barcodeVerifications = barcodeVerifications ?? Enumerable.Empty<IBarcodeVerificationRule>();

            AdminPassword = adminPassword ?? string.Empty;

            // ToDictionary throws ArgumentException when two parsers share a name, and
            // ArgumentNullException when a parser's Name is null.
            var parserDict = barcodeParsers.ToDictionary(p => p.Name, p => p);
            BarcodeParsers = new ReadOnlyDictionary<string, BarcodeParser>(parserDict);

            BarcodeVerifications = new ReadOnlyCollection<IBarcodeVerificationRule>(barcodeVerifications.ToList());
        }

        public string AdminPassword { get; }

        public IReadOnlyDictionary<string, BarcodeParser> BarcodeParsers { get; }

        public IReadOnlyList<IBarcodeVerificationRule> BarcodeVerifications { get; }

        public bool VerifyAdminPassword(string password)
        {
            // string.Equals is ordinal and case-sensitive. With an empty configured password, an
            // empty input matches but a null input does not.
            return AdminPassword == null || string.Equals(AdminPassword, password);
        }

        internal static ApplicationConfiguration CreateFromXml(XElement element)
        {
            element.CheckName("ApplicationConfiguration");
            // A null result here is turned into an empty password by the constructor.
            string adminPassword = element.GetAttributeValueOrDefault<string>("AdminPassword");

            var barcodeParsersGroup = element.Element("BarcodeParsers");

            IEnumerable<BarcodeParser> barcodeParsers = Enumerable.Empty<BarcodeParser>();
            if (barcodeParsersGroup != null)
            {
                // Every child of Replacements becomes a replacer. ToList materialises them so all
                // parsers share the same instances instead of re-running the factory.
                var tokenReplacers = (barcodeParsersGroup.Element("Replacements")?.Elements()
                                     .Select(TokenReplacerFactory.CreateFromXml) ??
                                     Enumerable.Empty<ITokenReplacer>()).ToList();

                // All input transforms are built as ForwardTei, and every parser in the group
                // receives this same list.
                var inputTransforms = (barcodeParsersGroup.Element("InputTransforms")?.Elements()
                                                   .Select(ForwardTei.CreateFromXml) ??
                                                   Enumerable.Empty<IInputTransformer>()).ToList();

                // Only children named BarcodeParser are parsed. Other children of the group, such
                // as Replacements, are skipped.
                barcodeParsers = barcodeParsersGroup.Elements("BarcodeParser")
                                                    .Select(e => BarcodeParser.CreateFromXml(e, tokenReplacers, inputTransforms))
                                                    .ToList();
            }

            var barcodeVerificationsGroup = element.Element("BarcodeVerifications");

            var barcodeVerifications = barcodeVerificationsGroup?.Elements().Select(BarcodeVerificationRuleFactory.CreateFromXml) ??
                                  Enumerable.Empty<IBarcodeVerificationRule>();

            // Forcing the lazy Select here makes the factory run, and any XML error surface,
            // inside CreateFromXml.
            barcodeVerifications = barcodeVerifications.ToList();

            return new ApplicationConfiguration(adminPassword, barcodeParsers, barcodeVerifications);
        }
    }
}
