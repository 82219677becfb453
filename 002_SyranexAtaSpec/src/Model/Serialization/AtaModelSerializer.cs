/*
 * Rebuilds an AtaModel from an XML AtaModel element by reading its sections in dependency order.
 * Predefined validation rules and option collections are read first and handed to the readers for
 * TEI sources, ATA specs and workflows. TEI sources feed ATA specs, and tag profiles plus ATA
 * specs feed workflows, so reordering those calls would leave later readers without their lookups.
 * A missing section gives an empty collection, or an ApplicationConfiguration built from nulls,
 * instead of an error. Each section keyed by Id goes through ToDictionary, which throws on a
 * duplicate Id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Validation;
using static System.String;

namespace Syranex.Ata.Spec.Model.Serialization
{
    public class AtaModelSerializer
    {
        public AtaModel Deserialize(XDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            // Element returns null when the root is not named AtaModel, and that case becomes an
            // InvalidDataException instead of a later null dereference.
            var element = document.Element("AtaModel") ?? throw new InvalidDataException("No AtaModel tag present in XML file.");

            return Deserialize(element);
        }

        public AtaModel Deserialize(XElement element)
        {
            element.CheckName("AtaModel");

            // deserialize application configuration
            var applicationConfiguration = ReadApplicationConfiguration(element.Element("ApplicationConfiguration"));

            // deserialize predefined rules and options
            var predefinedRules = ReadPredefinedRules(element.Element("ValidationRules"));
            var predefinedOptions = ReadPredefinedOptions(element.Element("OptionCollections"));

            // deserialize sources
            var teiSources = ReadTeiSources(element.Element("TeiSources"), predefinedRules, predefinedOptions);

            // deserialize tag profiles
            var tagProfiles = ReadTagProfiles(element.Element("TagProfiles"));

            // deserialize ata specs
            var ataSpecs = ReadAtaSpecs(element.Element("AtaSpecs"), teiSources, predefinedRules, predefinedOptions);

            // deserialize workflows
            var workflows = ReadWorkflows(element.Element("Workflows"), tagProfiles, ataSpecs, predefinedRules, predefinedOptions);

            // Rules and TEI sources are not passed on here; they serve only as lookups while specs
            // and workflows are read.
            return new AtaModel(applicationConfiguration, tagProfiles, ataSpecs, workflows, predefinedOptions);
        }

        private static ApplicationConfiguration ReadApplicationConfiguration(XElement element)
        {
            if (element == null)
            {
                // An absent ApplicationConfiguration section is not an error; all three
                // constructor arguments are null.
                return new ApplicationConfiguration(null, null, null);
            }
            else
            {
                return ApplicationConfiguration.CreateFromXml(element);
            }
        }

        /// <summary>
        /// Every child element is read as a rule whatever its tag name, unlike the other readers,
        /// which filter by tag. Rules are read with null for both context arguments, and two rules
        /// with the same Id make ToDictionary throw ArgumentException.
        /// </summary>
        private static IReadOnlyDictionary<string, ITeiValidationRule> ReadPredefinedRules(XContainer element) =>
            element?.Elements().Select(e => new { Id = e.GetAttributeValue<string>("Id"), Rule = Read.TeiValidationRule(e, null, null) }).ToDictionary(r => r.Id, r => r.Rule)
                ?? new Dictionary<string, ITeiValidationRule>();

        private static IReadOnlyDictionary<string, OptionCollection> ReadPredefinedOptions(XContainer element) =>
            element?.Elements("OptionCollection").Select(e => new { Id = e.GetAttributeValue<string>("Id"), Collection = Read.OptionCollection(e) }).ToDictionary(r => r.Id, r => r.Collection)
                ?? new Dictionary<string, OptionCollection>();

        /// <summary>
        /// Profiles are keyed by their own Id, so a workflow can look them up by that Id.
        /// </summary>
        private static IReadOnlyDictionary<string, TagProfile> ReadTagProfiles(XContainer element) =>
            element?.Elements("TagProfile").Select(TagProfile.CreateFromXml).ToDictionary(profile => profile.Id)
                ?? new Dictionary<string, TagProfile>();

        private static IReadOnlyDictionary<string, TeiSource> ReadTeiSources(XContainer element, IReadOnlyDictionary<string, ITeiValidationRule> predefinedRules, IReadOnlyDictionary<string, OptionCollection> predefinedOptions) =>
            element?.Elements("TeiSource").Select(e => ReadTeiSource(e, predefinedRules, predefinedOptions)).ToDictionary(s => s.Id)
                ?? new Dictionary<string, TeiSource>();

        private static TeiSource ReadTeiSource(XElement element, IReadOnlyDictionary<string, ITeiValidationRule> predefinedRules, IReadOnlyDictionary<string, OptionCollection> predefinedOptions)
        {
            element.CheckName("TeiSource");

            // These null checks run after the name check, so a wrongly named element fails before
            // a missing dictionary is reported.
            if (predefinedRules == null)
            {
                throw new ArgumentNullException(nameof(predefinedRules));
            }

            if (predefinedOptions == null)
            {
                throw new ArgumentNullException(nameof(predefinedOptions));
            }

            var id = element.GetAttributeValue<string>("Id");
            var source = new TeiSource(id);
            foreach (var e in element.Elements("Tei"))
            {
                // Each Tei is read against the shared predefined rules and options, so a Tei can
                // refer to entries defined once at model level.
                var tei = Read.Tei(e, predefinedRules, predefinedOptions, null, false);

                // Keys must be unique within one source; for example, a second Tei with key A
                // stops the whole load with an ArgumentException instead of replacing the first.
                if (source.ContainsKey(tei.Key))
                {
                    throw new ArgumentException("Tei with a key name of: " + tei.Key + " already defined");
                }

                source.Add(tei.Key, tei);
            }

            return source;
        }

        /// <summary>
        /// Specs are read after all TEI sources exist, because Read.AtaSpec receives the full
        /// source dictionary.
        /// </summary>
        private static IReadOnlyDictionary<string, AtaSpec> ReadAtaSpecs(XContainer element, IReadOnlyDictionary<string, TeiSource> teiSources, IReadOnlyDictionary<string, ITeiValidationRule> predefinedRules, IReadOnlyDictionary<string, OptionCollection> predefinedOptions) =>
           element?.Elements("AtaSpec").Select(e => Read.AtaSpec(e, teiSources, predefinedRules, predefinedOptions)).ToDictionary(spec => spec.Id)
                ?? new Dictionary<string, AtaSpec>();

        /// <summary>
        /// Workflows are first collected into a dictionary only to reject duplicate Ids, then
        /// returned as its values. ToDictionary runs at once, so read errors surface here rather
        /// than when the result is enumerated.
        /// </summary>
        private static IEnumerable<Workflow> ReadWorkflows(
            XContainer element,
            IReadOnlyDictionary<string, TagProfile> tagProfiles,
            IReadOnlyDictionary<string, AtaSpec> ataSpecs,
            IReadOnlyDictionary<string, ITeiValidationRule> predefinedRules,
            IReadOnlyDictionary<string, OptionCollection> predefinedOptions)
           => element?.Elements("Workflow").Select(e => Read.Workflow(e, tagProfiles, ataSpecs, predefinedRules, predefinedOptions)).ToDictionary(x => x.Id).Select(y => y.Value) ?? Enumerable.Empty<Workflow>();
    }
}
