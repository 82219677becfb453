/*
 * Turns the XML of a tag specification into model objects through a tree of static parse
 * functions, each taking one element plus the lookup tables built before it. AtaSpec walks down
 * through Tag, TableOfContents, Record and Tei elements. Workflow walks nested workflows, EPC
 * settings, groups and workflow TEIs, which are resolved against the Tag of an AtaSpec that has
 * already been read. Shared data travels only as parameters (a TeiSource of base TEIs, named
 * predefined rules and named option collections), so those dictionaries must be complete before
 * any element that refers to them is read. Rule elements are dispatched on their element name, and
 * unknown names or dangling references raise XmlParsingException with the element's line number.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Exceptions;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Validation;
using Syranex.Ata.Spec.Validation.RecordRules;
using Syranex.Ata.Spec.Validation.TagRules;
using Syranex.Ata.Spec.Validation.TeiRules;
using EmbeddedCategoryGroupRules = Syranex.Ata.Spec.Xml.EmbeddedCategoryGroupRules;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Model.Serialization {
    /// <summary>
    /// Holds no fields, so every method depends only on its arguments and the methods can be called
    /// in any order once the dictionaries they take are filled.
    /// </summary>
    internal static class Read {
        #region Option Collection

        /// <summary>
        /// Builds one Option per direct Option child, in document order, and other child names are
        /// skipped by the name filter. The Select is lazy, so a malformed Option fails only when
        /// the OptionCollection constructor or a later reader enumerates the sequence.
        /// </summary>
        internal static OptionCollection OptionCollection(XElement element) {
            element.CheckName(ElementNames.OptionCollection);

            return new OptionCollection(
                element
                    .Elements(ElementNames.Option)
                    .Select(Option)
            );
        }

        internal static Option Option(XElement element) {
            element.CheckName(ElementNames.Option);

            string value = element.GetAttributeValue<string>(AttributeNames.Value);
            string display = element.GetAttributeValue<string>(AttributeNames.Display);

            return new Option(value, display);
        }

        #endregion Option Collection

        #region Spec Elements

        /// <summary>
        /// teiSources supplies the base TEIs that record TEIs are cloned from. predefinedRules and
        /// predefinedOptions resolve TeiRule and option references further down the tree.
        /// </summary>
        internal static AtaSpec AtaSpec(XElement element,
            IReadOnlyDictionary<string, TeiSource> teiSources,
            IReadOnlyDictionary<string, ITeiValidationRule> predefinedRules,
            IReadOnlyDictionary<string, OptionCollection> predefinedOptions) {
            element.CheckName(ElementNames.AtaSpec);

            string id = element.GetAttributeValue<string>(AttributeNames.Id);
            // A missing, empty or whitespace-only TeiSource attribute leaves teiSource null.
            // Record passes requireParent true to Tei, so any Tei element inside such a spec then
            // fails with the "not found in the TEI dictionary" error.
            string teiSourceId = element.GetAttributeValueOrDefault<string>(AttributeNames.TeiSource, null);
            TeiSource teiSource = null;
            if (!string.IsNullOrWhiteSpace(teiSourceId)) {
                // The indexer is used rather than TryGetValue, so an unknown source id surfaces as
                // KeyNotFoundException without a line number, not as XmlParsingException.
                teiSource = teiSources[teiSourceId];
            }

            // Lazy: the Tag, Record and Tei parsing below, and any errors it raises, run only when
            // the AtaSpec constructor or a later consumer enumerates tags.
            IEnumerable<Tag> tags = element
                .Elements(ElementNames.Tag)
                .Select(e => Tag(e, teiSource, predefinedRules, predefinedOptions));

            // In Workflow the EpcFilterOptions attribute is optional, but here it is read without
            // a fallback and must name a collection already in predefinedOptions.
            string epcFilterOptionsId = element.GetAttributeValue<string>(AttributeNames.EpcFilterOptions);
            OptionCollection epcFilterOptions;
            if (!predefinedOptions.TryGetValue(epcFilterOptionsId, out epcFilterOptions)) {
                throw new XmlParsingException($"OptionCollection with id {epcFilterOptionsId} doesn't exist", element.GetLineNumber());
            }

            string display = element.GetAttributeValue<string>(AttributeNames.Display);

            return new AtaSpec(id, tags, epcFilterOptions, display);
        }

        /// <summary>
        /// Parses one tag. The Tag object is created before its rules are read because
        /// CurrentDataContentRule and CorrectedTagMatchRule are given this same instance.
        /// </summary>
        internal static Tag Tag(XElement element, TeiSource teiSource, IReadOnlyDictionary<string, ITeiValidationRule> predefinedRules, IReadOnlyDictionary<string, OptionCollection> predefinedOptions) {
            element.CheckName(ElementNames.Tag);

            TagFormatType format = element.GetAttributeValue<TagFormatType>(AttributeNames.Format);
            // Only the first TableOfContents child is read.
            TableOfContents tableOfContents = TableOfContents(element.Element(ElementNames.TableOfContents));
            IEnumerable<Record> records = element
                .Elements(ElementNames.Record)
                .Select(e => Record(e, teiSource, predefinedRules, predefinedOptions));

            var tag = new Tag(format, tableOfContents, records);

            // The null-conditional makes rules null when there is no ValidationRules child, and
            // the check below turns that into adding nothing. Every child of ValidationRules goes
            // through TagValidationRule, whatever its name.
            IEnumerable<ITagValidationRule> rules = element
                .Element(ElementNames.ValidationRules)
                ?.Elements()
                .Select(e => TagValidationRule(e, tag));

            if (rules != null) {
                tag.AddValidationRules(rules);
            }

            return tag;
        }

        /// <summary>
        /// Maps a tag-level rule element to a rule by exact element name. The two content/match
        /// rules capture tagSpec, and the others do not use it.
        /// </summary>
        internal static ITagValidationRule TagValidationRule(XElement element, Tag tagSpec) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            switch (element.Name.ToString()) {
                case ElementNames.CurrentDataContentRule:
                    return new CurrentDataContentRule(tagSpec);

                case ElementNames.CorrectedTagMatchRule:
                    return new CorrectedTagMatchRule(tagSpec);

                case ElementNames.UniqueRecordRule:
                    return UniqueRecordRule(element);

                case ElementNames.RequireRecordRule:
                    return RequireRecordRule(element);

                case ElementNames.PayloadFormatRule:
                    return new PayloadFormatRule();

                case ElementNames.SingleRecordCrcRule:
                    return new SingleRecordCrcRule();

                default:
                    throw new XmlParsingException($"Unknown rule type {element.Name}", element.GetLineNumber());
            }
        }

        /// <summary>
        /// Exclusions is a comma-separated list of RecordType names, and an absent or blank
        /// attribute gives no exclusions. For Exclusions="A,B" the split yields "A" and "B", and
        /// each is parsed with Enum.TryParse, which is case-sensitive in this overload. A name that
        /// does not parse throws XmlParsingException, but only when the lazy sequence is
        /// enumerated.
        /// </summary>
        internal static ITagValidationRule UniqueRecordRule(XElement element) {
            string exclusionsCsv = element.GetAttributeValueOrDefault<string>("Exclusions", string.Empty);
            var exclusions = string.IsNullOrWhiteSpace(exclusionsCsv)
                ? Enumerable.Empty<string>()
                : exclusionsCsv.Split(',').AsEnumerable();
            return new UniqueRecordRule(exclusions.Select(s => {
                RecordType type;
                if (!Enum.TryParse(s, out type)) {
                    throw new XmlParsingException($"Record Type of {s} is not a valid Record Type", element.GetLineNumber());
                }

                return type;
            }));
        }

        /// <summary>
        /// Same parsing as UniqueRecordRule, applied to the RecordTypes attribute: blank means an
        /// empty list, and otherwise each comma-separated entry must parse to a RecordType when
        /// enumerated.
        /// </summary>
        internal static ITagValidationRule RequireRecordRule(XElement element) {
            string recordTypeCsv = element.GetAttributeValueOrDefault<string>("RecordTypes", string.Empty);
            var recordTypes = string.IsNullOrWhiteSpace(recordTypeCsv)
                ? Enumerable.Empty<string>()
                : recordTypeCsv.Split(',').AsEnumerable();
            return new RequireRecordRule(recordTypes.Select(s => {
                RecordType type;
                if (!Enum.TryParse(s, out type)) {
                    throw new XmlParsingException($"Record Type of {s} is not a valid Record Type", element.GetLineNumber());
                }

                return type;
            }));
        }

        /// <summary>
        /// Reads the tag header layout. Version has no fallback. HeaderSize falls back to 4 and
        /// RecordDescriptorSize to 2, both held as byte, so only 0 to 255 fit. The five flags
        /// default to false.
        /// </summary>
        internal static TableOfContents TableOfContents(XElement element) {
            element.CheckName(ElementNames.TableOfContents);

            byte headerSize;
            byte recordDescriptorSize;
            bool isReplacementTag;
            bool isTimestampIncluded;
            bool useLongPointers;
            bool isCrcWritten;
            bool isCorrectedTag;

            string version = element.GetAttributeValue<string>(AttributeNames.Version);
            headerSize = element.GetAttributeValueOrDefault<byte>(AttributeNames.HeaderSize, 4);
            recordDescriptorSize = element.GetAttributeValueOrDefault<byte>(AttributeNames.RecordDescriptorSize, 2);
            isReplacementTag = element.GetAttributeValueOrDefault(AttributeNames.IsReplacementTag, false);
            isTimestampIncluded = element.GetAttributeValueOrDefault(AttributeNames.IsTimestampIncluded, false);
            useLongPointers = element.GetAttributeValueOrDefault(AttributeNames.UseLongPointers, false);
            isCrcWritten = element.GetAttributeValueOrDefault(AttributeNames.IsCrcWritten, false);
            isCorrectedTag = element.GetAttributeValueOrDefault(AttributeNames.IsCorrectedTag, false);

            return new TableOfContents(version, headerSize, recordDescriptorSize, isReplacementTag, isTimestampIncluded, useLongPointers, isCrcWritten, isCorrectedTag);
        }

        /// <summary>
        /// Parses one record and its TEIs. Each Tei is read with requireParent true, so every Tei
        /// key must already exist in teiSource, and the record's TEI starts from that base entry.
        /// </summary>
        internal static Record Record(XElement element, TeiSource teiSource, IReadOnlyDictionary<string, ITeiValidationRule> predefinedRules, IReadOnlyDictionary<string, OptionCollection> predefinedOptions) {
            element.CheckName(ElementNames.Record);

            RecordType type = element.GetAttributeValue<RecordType>(AttributeNames.Type);
            TextEncodingType encoding = element.GetAttributeValue<TextEncodingType>(AttributeNames.Encoding);
            // Both version bytes default to 1 when their attributes are absent.
            byte businessDataVersion = element.GetAttributeValueOrDefault<byte>(AttributeNames.BusinessDataVersion, 1);
            byte dataRecordVersion = element.GetAttributeValueOrDefault<byte>(AttributeNames.DataRecordVersion, 1);
            IEnumerable<Tei> teis = element
                .Elements(ElementNames.Tei)
                .Select(e => Tei(e, predefinedRules, predefinedOptions, teiSource, true));
            
            // A missing ValidationRules child gives null, which is replaced with an empty sequence
            // so the Record constructor receives a sequence either way.
            IEnumerable<IRecordValidationRule> validationRules = element
.Element(ElementNames.ValidationRules)
?.Elements()
.Select(RecordValidationRule);
            validationRules = validationRules ?? Enumerable.Empty<IRecordValidationRule>();

            return new Record(type, encoding, businessDataVersion, dataRecordVersion, teis, validationRules);
        }

        /// <summary>
        /// Dispatches record-level rule elements by name. The optional Scopes attribute is a
        /// comma-separated list of RecordValidationScope names. When it is absent, scopes stays
        /// null and that null is passed to the rule constructors below.
        /// </summary>
        internal static IRecordValidationRule RecordValidationRule(XElement element) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            string scopesString = element.GetAttributeValueOrDefault<string>("Scopes", null);
            // For Scopes="X,Y" the lazy Select yields two scopes. An unparsable entry throws a
            // plain Exception, not XmlParsingException, so it carries no line number, and it is
            // thrown only when the sequence is enumerated.
            IEnumerable<RecordValidationScope> scopes = scopesString?.Split(',')
                                                            .Select(s => {
                                                                RecordValidationScope scope;
                                                                if (!Enum.TryParse(s, out scope)) {
                                                                    throw new Exception($"Could not convert {s} to a validation scope");
                                                                }
                                                                return scope;
                                                            });

            // Because scope parsing is deferred, an unknown element name fails here before any
            // Scopes value is checked.
            switch (element.Name.ToString()) {
                case ElementNames.RequireRule:
                    return RequireRule(element, scopes);

                case ElementNames.UniqueRule:
                    return UniqueRule(element, scopes);

                case ElementNames.ManufacturerCodeRule:
                    return new ManufacturerCodeRule(scopes);

                case ElementNames.SerialNumberRule:
                    return new SerialNumberRule(scopes);

                case ElementNames.UidConstructRule:
                    return new UidConstructRule(scopes);

                case ElementNames.LotNumberRule:
                    return new LotNumberRule(scopes);

                case ElementNames.WeightRule:
                    return new WeightRule(scopes);

                case ElementNames.EncodingRule:
                    return new EncodingRule(scopes);

                case ElementNames.MultipleAllowedRule:
                    return MultipleAllowedRule(element, scopes);

                case ElementNames.EmbeddedLifePartDataRule:
                    return EmbeddedLifePartDataRule(element, scopes);

                case ElementNames.RequireOrderRule:
                    return RequireOrderRule(element, scopes);
                default:
                    throw new XmlParsingException($"Unknown rule type {element.Name}", element.GetLineNumber());
            }
        }

        /// <summary>
        /// Exclusions here stay as raw strings, not RecordType values as in UniqueRecordRule, and
        /// blank or absent means none. Split does not trim, so "A, B" yields "A" and " B".
        /// </summary>
        private static UniqueRule UniqueRule(XElement element, IEnumerable<RecordValidationScope> scopes) {
            element.CheckName(ElementNames.UniqueRule);

            string exclusionsCsv = element.GetAttributeValueOrDefault<string>(AttributeNames.Exclusions, string.Empty);
            var exclusions = string.IsNullOrWhiteSpace(exclusionsCsv)
                ? Enumerable.Empty<string>()
                : exclusionsCsv.Split(',').AsEnumerable();
            return new UniqueRule(exclusions, scopes);
        }

        /// <summary>
        /// Teis is read without a fallback and split on commas, and IgnoreWhenEmpty defaults to
        /// false. An empty Teis string still splits into one empty entry.
        /// </summary>
        internal static RequireRule RequireRule(XElement element, IEnumerable<RecordValidationScope> scopes) {
            element.CheckName(ElementNames.RequireRule);

            string teisCsv = element.GetAttributeValue<string>(AttributeNames.Teis);
            bool ignoreWhenEmpty = element.GetAttributeValueOrDefault(AttributeNames.IgnoreWhenEmpty, false);
            return new RequireRule(teisCsv.Split(','), ignoreWhenEmpty, scopes);
        }

        /// <summary>
        /// Key defaults to an empty string and MaxNumberOfEntries to 0 when the attributes are
        /// absent.
        /// </summary>
        internal static MultipleAllowedRule MultipleAllowedRule(XElement element, IEnumerable<RecordValidationScope> scopes) {
            element.CheckName(ElementNames.MultipleAllowedRule);

            string key = element.GetAttributeValueOrDefault(AttributeNames.Key, string.Empty);
            int maxNumberOfEntries = element.GetAttributeValueOrDefault(AttributeNames.MaxNumberOfEntries, 0);
            return new MultipleAllowedRule(key, maxNumberOfEntries, scopes);
        }

        /// <summary>
        /// Builds the embedded rules from the first EmbeddedCategoryGroupRules child, using the
        /// Xml-namespace type aliased at the top of the file.
        /// </summary>
        private static EmbeddedLifePartDataRule EmbeddedLifePartDataRule(XElement element, IEnumerable<RecordValidationScope> scopes) {
            element.CheckName(ElementNames.EmbeddedLifePartDataRule);

            return new EmbeddedLifePartDataRule(new EmbeddedCategoryGroupRules(element.Element(ElementNames.EmbeddedCategoryGroupRules)));
        }

        /// <summary>
        /// TeiOrder is read without a fallback. Split keeps the attribute's order, so "A,B,C" gives
        /// A, B, C in that sequence.
        /// </summary>
        internal static RequireOrderRule RequireOrderRule(XElement element, IEnumerable<RecordValidationScope> scopes) {
            element.CheckName(ElementNames.RequireOrderRule);

            var teiOrder = element.GetAttributeValue<string>(AttributeNames.TeiOrder);
            return new RequireOrderRule(teiOrder.Split(','), scopes);
        }

        /// <summary>
        /// Starts from a clone of the same-keyed entry in parentSource. When there is none and
        /// requireParent is false, it starts from a new Tei holding only the key. The element then
        /// overrides Name and Description only where present, and hands its conditions and rules to
        /// the resulting object.
        /// </summary>
        internal static Tei Tei(XElement element, IReadOnlyDictionary<string, ITeiValidationRule> predefinedRules, IReadOnlyDictionary<string, OptionCollection> predefinedOptions, TeiSource parentSource = null, bool requireParent = false) {
            element.CheckName(ElementNames.Tei);

            if (predefinedRules == null) {
                throw new ArgumentNullException(nameof(predefinedRules));
            }

            if (predefinedOptions == null) {
                throw new ArgumentNullException(nameof(predefinedOptions));
            }

            string key = element.GetAttributeValue<string>(AttributeNames.Key);
            // Comparing with == true turns the null from a null parentSource into false, so no
            // lookup is made and parentTei stays null.
            Tei parentTei = parentSource?.ContainsKey(key) == true ? parentSource[key] : null;

            // With requireParent true, both an unknown key and a null parentSource end here.
            if (requireParent && parentTei == null) {
                throw new XmlParsingException($"Tei of value: {key} was not found in the TEI dictionary", element.GetLineNumber());
            }

            Tei tei = parentTei?.Clone() ?? new Tei(key);

            // Passing the current Name as the fallback keeps the base name when the element has no
            // Name attribute.
            tei.Name = element.GetAttributeValueOrDefault<string>(AttributeNames.Name, tei.Name);

            // Same idea for the Description child: its value wins, and otherwise the base
            // description stays.
            tei.Description = element.Element(ElementNames.Description)?.GetValue<string>() ?? tei.Description;

            // Nested conditions receive the same parentSource, so TEIs inside a Condition are
            // resolved against it too.
            IEnumerable<SpecTeiCondition> conditions = element
                .Elements(ElementNames.Condition)
                .Select(e => SpecTeiCondition(e, predefinedRules, predefinedOptions, parentSource));

            tei.AddConditionalTeis(conditions);

            IEnumerable<ITeiValidationRule> rules = element
                .Element(ElementNames.ValidationRules)
                ?.Elements()
                .Select(e => TeiValidationRule(e, predefinedRules, predefinedOptions));

            // A missing ValidationRules child becomes an empty sequence here rather than null.
            tei.AddValidationRules(rules ?? Enumerable.Empty<ITeiValidationRule>());

            return tei;
        }

        /// <summary>
        /// Reads a Condition with its trigger Value, record rules, extra TEIs and RecordTeiRemove
        /// entries. Its TEIs are always read with requireParent true, so each must exist in
        /// parentSource even when the owning TEI was itself created without a parent.
        /// </summary>
        internal static SpecTeiCondition SpecTeiCondition(XElement element, IReadOnlyDictionary<string, ITeiValidationRule> predefinedRules, IReadOnlyDictionary<string, OptionCollection> predefinedOptions, TeiSource parentSource = null) {
            element.CheckName(ElementNames.Condition);

            if (predefinedRules == null) {
                throw new ArgumentNullException(nameof(predefinedRules));
            }

            if (predefinedOptions == null) {
                throw new ArgumentNullException(nameof(predefinedOptions));
            }

            string value = element.GetAttributeValue<string>(AttributeNames.Value);

            IEnumerable<IRecordValidationRule> rules = element
                .Element(ElementNames.ValidationRules)
                ?.Elements()
                .Select(RecordValidationRule);

            // Normalises the missing-ValidationRules case to an empty sequence, as in Record.
            rules = rules ?? Enumerable.Empty<IRecordValidationRule>();
            IEnumerable<Tei> teis = element
                .Elements(ElementNames.Tei)
                .Select(e => Tei(e, predefinedRules, predefinedOptions, parentSource, true));

            IEnumerable<RecordTeiRemove> removedTeis = element
                .Elements(ElementNames.RecordTeiRemove)
                .Select(RecordTeiRemove);

            return new SpecTeiCondition(value, teis, rules, removedTeis);
        }

        /// <summary>
        /// RecordType and Teis are both read without a fallback. Teis is split on commas without
        /// trimming.
        /// </summary>
        internal static RecordTeiRemove RecordTeiRemove(XElement element) {
            element.CheckName(ElementNames.RecordTeiRemove);

            RecordType recordType = element.GetAttributeValue<RecordType>(AttributeNames.RecordType);
            string teis = element.GetAttributeValue<string>(AttributeNames.Teis);

            return new RecordTeiRemove(recordType, teis.Split(','));
        }

        /// <summary>
        /// Dispatches TEI-level rules by element name. The dictionaries are optional parameters
        /// here, but AllowableValueRule and the TeiRule reference fail when the dictionary they
        /// need is null.
        /// </summary>
        internal static ITeiValidationRule TeiValidationRule(XElement element, IReadOnlyDictionary<string, ITeiValidationRule> predefinedRules = null, IReadOnlyDictionary<string, OptionCollection> predefinedOptions = null) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            switch (element.Name.ToString()) {
                case ElementNames.LengthRule:
                    return LengthRule(element);

                case ElementNames.DateRule:
                    return DateRule(element);

                case ElementNames.AllowableValueRule:
                    return AllowableValueRule(element, predefinedOptions);

                case ElementNames.RegexRule:
                    return RegexRule(element);

                // TeiRule is matched by a literal string rather than an ElementNames constant, so
                // the XML must use exactly that element name.
                case "TeiRule":
                    return ReferenceRule(element, predefinedRules);

                default:
                    throw new XmlParsingException($"Unknown rule type {element.Name}", element.GetLineNumber());
            }
        }

        /// <summary>
        /// Returns the rule object stored under Ref instead of building one, so every TEI that
        /// refers to the same name shares that one instance.
        /// </summary>
        internal static ITeiValidationRule ReferenceRule(XElement element, IReadOnlyDictionary<string, ITeiValidationRule> predefinedRules) {
            if (predefinedRules == null) {
                throw new ArgumentNullException(nameof(predefinedRules));
            }

            string refName = element.GetAttributeValue<string>(AttributeNames.Ref);
            // Checked first so that a missing name becomes XmlParsingException with a line number
            // rather than the indexer's KeyNotFoundException.
            if (!predefinedRules.ContainsKey(refName)) {
                throw new XmlParsingException($"Rule with name {refName} doesn't exist", element.GetLineNumber());
            }

            return predefinedRules[refName];
        }

        /// <summary>
        /// Description defaults to empty and Pattern has no fallback. Any exception other than
        /// XmlParsingException, including one from the RegexRule constructor, is wrapped with this
        /// element's line number.
        /// </summary>
        internal static RegexRule RegexRule(XElement element) {
            try {
                element.CheckName(ElementNames.RegexRule);

                string description = element.GetAttributeValueOrDefault<string>(AttributeNames.Description, string.Empty);
                string pattern = element.GetAttributeValue<string>(AttributeNames.Pattern);

                return new RegexRule(description, pattern);
            }
#pragma warning disable CC0004 // Catch block cannot be empty
            catch (XmlParsingException) {
                // Rethrown untouched so an error that already carries a line number is not wrapped
                // a second time.
                throw;
            }
#pragma warning restore CC0004 // Catch block cannot be empty
            catch (Exception ex) {
                throw new XmlParsingException(ex.Message, element.GetLineNumber(), ex);
            }
        }

        /// <summary>
        /// Resolves OptionCollectionRef against predefinedOptions. The null check sits inside the
        /// try, so a null dictionary is reported as XmlParsingException wrapping the
        /// ArgumentNullException.
        /// </summary>
        internal static AllowableValueRule AllowableValueRule(XElement element, IReadOnlyDictionary<string, OptionCollection> predefinedOptions) {
            try {
                element.CheckName(ElementNames.AllowableValueRule);

                if (predefinedOptions == null) {
                    throw new ArgumentNullException(nameof(predefinedOptions));
                }

                string optionCollectionId = element.GetAttributeValue<string>(AttributeNames.OptionCollectionRef);
                OptionCollection optionCollection;
                if (!predefinedOptions.TryGetValue(optionCollectionId, out optionCollection)) {
                    throw new XmlParsingException($"OptionCollection with id {optionCollectionId} doesn't exist", element.GetLineNumber());
                }

                return new AllowableValueRule(optionCollection);
            }
#pragma warning disable CC0004 // Catch block cannot be empty
            catch (XmlParsingException) {
                throw;
            }
#pragma warning restore CC0004 // Catch block cannot be empty
            catch (Exception ex) {
                throw new XmlParsingException(ex.Message, element.GetLineNumber(), ex);
            }
        }

        /// <summary>
        /// Format is the only input. Conversion or constructor errors are wrapped with the line
        /// number, as in RegexRule.
        /// </summary>
        internal static DateRule DateRule(XElement element) {
            try {
                element.CheckName(ElementNames.DateRule);

                return new DateRule(element.GetAttributeValue<string>(AttributeNames.Format));
            }
#pragma warning disable CC0004 // Catch block cannot be empty
            catch (XmlParsingException) {
                throw;
            }
#pragma warning restore CC0004 // Catch block cannot be empty
            catch (Exception ex) {
                throw new XmlParsingException(ex.Message, element.GetLineNumber(), ex);
            }
        }

        /// <summary>
        /// Min and Max are both read as int with no fallback, and a value that fails to convert is
        /// wrapped as XmlParsingException with this line number. No ordering between Min and Max is
        /// checked here.
        /// </summary>
        internal static LengthRule LengthRule(XElement element) {
            try {
                element.CheckName(ElementNames.LengthRule);

                int min = element.GetAttributeValue<int>(AttributeNames.Min);
                int max = element.GetAttributeValue<int>(AttributeNames.Max);

                return new LengthRule(min, max);
            }
#pragma warning disable CC0004 // Catch block cannot be empty
            catch (XmlParsingException) {
                throw;
            }
#pragma warning restore CC0004 // Catch block cannot be empty
            catch (Exception ex) {
                throw new XmlParsingException(ex.Message, element.GetLineNumber(), ex);
            }
        }

        /// <summary>
        /// Reads a workflow and, recursively, its nested Workflow children, which receive the same
        /// lookup tables. Every workflow is built with all values of tagProfiles. Commission,
        /// Import and UpdateLifecycleRecord then read the tag template and a group category.
        /// AddPartHistoryRecord and AddUserScratchpadEntry read only the template, and other types
        /// read neither.
        /// </summary>
        internal static Workflow Workflow(XElement element,
            IReadOnlyDictionary<string, TagProfile> tagProfiles,
            IReadOnlyDictionary<string, AtaSpec> ataSpecs,
            IReadOnlyDictionary<string, ITeiValidationRule> predefinedRules,
            IReadOnlyDictionary<string, OptionCollection> predefinedOptions) {
            element.CheckName(ElementNames.Workflow);

            WorkflowType type = element.GetAttributeValue<WorkflowType>(AttributeNames.Type);
            string display = element.GetAttributeValue<string>(AttributeNames.Display);
            string id = element.GetAttributeValue<string>(AttributeNames.Id);

            // Ids may not contain commas. For example, id "a,b" is rejected here with the display
            // name in the message.
            if (id.Contains(",")) {
                throw new XmlParsingException($"Workflow with display {display} cannot contain a comma in the id {id}.", element.GetLineNumber());
            }
            // Optional here: an absent attribute leaves options null, while a present but unknown
            // id throws.
            OptionCollection options = null;
            string optionsId = element.GetAttributeValueOrDefault<string>(AttributeNames.EpcFilterOptions, null);
            if (optionsId != null && !predefinedOptions.TryGetValue(optionsId, out options)) {
                throw new XmlParsingException($"OptionCollection with id {optionsId} doesn't exist", element.GetLineNumber());
            }

            // Children are parsed and attached before this workflow's own AtaSpec, TagFormat and
            // TEIs are set by the switch below.
            var workflow = new Workflow(type, display, id, options, tagProfiles.Values);

            // Recursion follows the XML nesting, so an error in a child surfaces while its parent
            // is being read.
            foreach (var child in element.Elements(ElementNames.Workflow).Select(e => Read.Workflow(e, tagProfiles, ataSpecs, predefinedRules, predefinedOptions))) {
                workflow.AddChild(child);
            }

            // The local functions capture element and workflow from this method, so they may only
            // run after workflow is created above.
            switch (type) {
                case WorkflowType.Commission:
                case WorkflowType.Import:
                case WorkflowType.UpdateLifecycleRecord:
                    ParseTagProfileTemplate();
                    ParseGroupCategory();
                    break;

                case WorkflowType.AddPartHistoryRecord:
                case WorkflowType.AddUserScratchpadEntry:
                    ParseTagProfileTemplate();
                    break;
            }

            return workflow;

            // For these types, TagFormat and AtaSpecId are read without a fallback, and the
            // referenced AtaSpec must already be in ataSpecs.
            void ParseTagProfileTemplate() {
                TagFormatType tagFormat = element.GetAttributeValue<TagFormatType>(AttributeNames.TagFormat);
                string ataSpecId = element.GetAttributeValue<string>(AttributeNames.AtaSpecId);

                AtaSpec ataSpec;
                if (!ataSpecs.TryGetValue(ataSpecId, out ataSpec)) {
                    throw new XmlParsingException($"AtaSpec with id {ataSpecId} doesn't exist.", element.GetLineNumber());
                }
                workflow.AtaSpec = ataSpec;
                workflow.TagFormat = tagFormat;

                // workflow.Tag is read only after AtaSpec and TagFormat are assigned, and the
                // workflow TEIs below are resolved against this Tag.
                Tag tag = workflow.Tag;

                workflow.EpcSettings = EpcSettings(element.Element(ElementNames.EpcSettings), predefinedRules, predefinedOptions);

                // Concat places every WorkflowTei before every ActionWorkflowTei, so when the two
                // kinds are interleaved in the XML, AddTei receives them in a different order than
                // the document.
                IEnumerable<IWorkflowTei> workflowTeis = element
                    .Elements(ElementNames.WorkflowTei)
                    .Concat(element.Elements(ElementNames.ActionWorkflowTei))
                    .Select(e => ResolveWorkflowTei(e, tag, predefinedOptions));

                foreach (IWorkflowTei tei in workflowTeis) {
                    workflow.AddTei(tei);
                }
            }

            // GroupCategory is optional. It uses workflow.Tag, which is why the switch calls it
            // after ParseTagProfileTemplate.
            void ParseGroupCategory() {
                var groupCategoryElement = element.Element(ElementNames.GroupCategory);
                if (groupCategoryElement != null) {
                    workflow.GroupCategory = GroupCategory(groupCategoryElement, workflow.Tag, predefinedOptions);
                }
            }
        }

        /// <summary>
        /// Name and DelimiterKey both default to null, and groups are added in document order.
        /// </summary>
        internal static GroupCategory GroupCategory(XElement element, Tag tag, IReadOnlyDictionary<string, OptionCollection> predefinedOptions) {
            element.CheckName(ElementNames.GroupCategory);
            var groupCategory = new GroupCategory(element.GetAttributeValueOrDefault<string>(AttributeNames.Name, null),
                                                  element.GetAttributeValueOrDefault<string>(AttributeNames.DelimiterKey, null));
            foreach (var group in element.Elements(ElementNames.Group)) {
                groupCategory.AddGroup(Group(group, tag, predefinedOptions));
            }
            return groupCategory;
        }

        /// <summary>
        /// Only plain WorkflowTei children are read, each resolved against the workflow's Tag.
        /// ActionWorkflowTei elements inside a Group are not picked up.
        /// </summary>
        internal static Group Group(XElement element, Tag tag, IReadOnlyDictionary<string, OptionCollection> predefinedOptions) {
            element.CheckName(ElementNames.Group);
            var group = new Group(element.GetAttributeValue<string>(AttributeNames.Name));
            foreach (var tei in element.Elements(ElementNames.WorkflowTei)) {
                group.AddTei(WorkflowTei(tei, tag, predefinedOptions));
            }
            return group;
        }

        /// <summary>
        /// Returns null for a missing element. Each of the four parts is likewise null when its
        /// child is absent, and otherwise is filled by the shared GetEpcSetting.
        /// </summary>
        internal static EpcSettings EpcSettings(XElement element, IReadOnlyDictionary<string, ITeiValidationRule> predefinedRules = null, IReadOnlyDictionary<string, OptionCollection> predefinedOptions = null) {
            if (element == null) {
                return null;
            }

            element.CheckName(ElementNames.EpcSettings);

            return new EpcSettings {
                Filter = GetEpcFilter(element.Element(ElementNames.Filter)),
                ManagerNumber = GetEpcManagerNumber(element.Element(ElementNames.ManagerNumber)),
                PartNumber = GetEpcPartNumber(element.Element(ElementNames.PartNumber)),
                SerialNumber = GetEpcSerialNumber(element.Element(ElementNames.SerialNumber))
            };

            Filter GetEpcFilter(XElement filterElement) {
                if (filterElement == null) {
                    return null;
                }

                var settings = new Filter();
                GetEpcSetting(filterElement, settings);

                return settings;
            }

            ManagerNumber GetEpcManagerNumber(XElement mgrElement) {
                if (mgrElement == null) {
                    return null;
                }

                var settings = new ManagerNumber();
                GetEpcSetting(mgrElement, settings);

                return settings;
            }

            PartNumber GetEpcPartNumber(XElement pnElement) {
                if (pnElement == null) {
                    return null;
                }

                var settings = new PartNumber();
                GetEpcSetting(pnElement, settings);

                return settings;
            }

            SerialNumber GetEpcSerialNumber(XElement snElement) {
                if (snElement == null) {
                    return null;
                }

                var settings = new SerialNumber();
                GetEpcSetting(snElement, settings);

                return settings;
            }

            // Applies the same defaults to every part: an absent DefaultValue becomes an empty
            // string, and IsVisible and IsEnabled default to true. Link is null when there is no
            // Link child.
            void GetEpcSetting(XElement localElement, EpcSetting setting) {
                setting.Link = Link(localElement.Element(ElementNames.Link));
                setting.DefaultValue = localElement.GetAttributeValueOrDefault(AttributeNames.DefaultValue, string.Empty);
                setting.IsVisible = localElement.GetAttributeValueOrDefault(AttributeNames.IsVisible, defaultValue: true);
                setting.IsEnabled = localElement.GetAttributeValueOrDefault(AttributeNames.IsEnabled, defaultValue: true);

                foreach (var rule in GetValidationRules(localElement)) {
                    setting.AddValidationRule(rule);
                }
            }

            // Uses the dictionaries captured from EpcSettings' parameters. Both default to null,
            // in which case a TeiRule or AllowableValueRule here throws.
            IEnumerable<ITeiValidationRule> GetValidationRules(XElement parent) {
                IEnumerable<ITeiValidationRule> rules = parent
                    .Element(ElementNames.ValidationRules)
                    ?.Elements()
                    .Select(e => TeiValidationRule(e, predefinedRules, predefinedOptions));

                return rules ?? Enumerable.Empty<ITeiValidationRule>();
            }
        }

        /// <summary>
        /// Chooses the reader by element name. Workflow passes only these two element kinds, so the
        /// default branch covers direct calls with any other element.
        /// </summary>
        internal static IWorkflowTei ResolveWorkflowTei(XElement element, Tag tag, IReadOnlyDictionary<string, OptionCollection> predefinedOptions) {
            switch (element.Name.ToString()) {
                case ElementNames.WorkflowTei:
                    return WorkflowTei(element, tag, predefinedOptions);

                case ElementNames.ActionWorkflowTei:
                    return ActionWorkflowTei(element, tag, predefinedOptions);

                default:
                    throw new XmlParsingException($"Unknown workflow tei type {element.Name}", element.GetLineNumber());
            }
        }

        /// <summary>
        /// Looks up the spec TEI by Key among records of the given RecordType and wraps it in a
        /// WorkflowTei whose input settings come from attributes.
        /// </summary>
        internal static IWorkflowTei WorkflowTei(XElement element, Tag tag, IReadOnlyDictionary<string, OptionCollection> predefinedOptions) {
            element.CheckName(ElementNames.WorkflowTei);

            if (tag == null) {
                throw new ArgumentNullException(nameof(tag));
            }

            if (predefinedOptions == null) {
                throw new ArgumentNullException(nameof(predefinedOptions));
            }

            string key = element.GetAttributeValue<string>(AttributeNames.Key);
            RecordType recordType = element.GetAttributeValue<RecordType>(AttributeNames.RecordType);

            // Records of other types are ignored, so the same key under a different RecordType
            // does not match. If several TEIs match, the first in record and TEI order wins.
            Tei baseTei = tag.Records
                .Where(r => r.Type == recordType)
                .SelectMany(r => r.Teis)
                .FirstOrDefault(t => t.Key == key);

            if (baseTei == null) {
                throw new XmlParsingException($"No TEI defined in spec [{tag.AtaSpec.Id}] with " +
                                              $"a key of {key} for tag format of {tag.Format} and " +
                                              $"record type of {recordType}.", element.GetLineNumber());
            }

            // Options is optional: a blank id means no collection, and a non-blank id must exist
            // in predefinedOptions.
            string optionsId = element.GetAttributeValueOrDefault<string>("Options", null);
            OptionCollection options = null;
            if (!string.IsNullOrWhiteSpace(optionsId) && !predefinedOptions.TryGetValue(optionsId, out options)) {
                throw new XmlParsingException($"OptionCollection with id {optionsId} doesn't exist", element.GetLineNumber());
            }

            // A non-empty DefaultValue and a non-zero DateOffset exclude each other.
            // DefaultValue="X" with DateOffset="3" throws, while DateOffset="0" or an empty
            // DefaultValue is accepted.
            int dateOffset = element.GetAttributeValueOrDefault(AttributeNames.DateOffset, 0);
            if (!String.IsNullOrEmpty(element.GetAttributeValueOrDefault<string>(AttributeNames.DefaultValue, null)) && dateOffset != 0) {
                throw new XmlParsingException("Cannot have a default value and a date offset.", element.GetLineNumber());
            }

            // When the attributes are absent, InputType defaults to Text, IsEnabled, IsVisible and
            // CanOverrideDefaultValue to true, DefaultValue to empty and DateOffset to 0.
            return new WorkflowTei(baseTei) {
                RecordType = recordType,
                InputType = element.GetAttributeValueOrDefault(AttributeNames.InputType, InputType.Text),
                IsEnabled = element.GetAttributeValueOrDefault(AttributeNames.IsEnabled, defaultValue: true),
                IsVisible = element.GetAttributeValueOrDefault(AttributeNames.IsVisible, defaultValue: true),
                DefaultValue = element.GetAttributeValueOrDefault(AttributeNames.DefaultValue, string.Empty),
                CanOverrideDefaultValue = element.GetAttributeValueOrDefault(AttributeNames.CanOverrideDefaultValue, defaultValue: true),
                Options = options,
                DateOffset = element.GetAttributeValueOrDefault(AttributeNames.DateOffset, 0)
            };
        }

        /// <summary>
        /// Resolves its spec TEI the same way as WorkflowTei, then reads Condition children against
        /// that TEI. It sets no DateOffset and does not check DefaultValue against one.
        /// </summary>
        internal static IWorkflowTei ActionWorkflowTei(XElement element, Tag tag, IReadOnlyDictionary<string, OptionCollection> predefinedOptions) {
            element.CheckName(ElementNames.ActionWorkflowTei);

            if (tag == null) {
                throw new ArgumentNullException(nameof(tag));
            }

            if (predefinedOptions == null) {
                throw new ArgumentNullException(nameof(predefinedOptions));
            }

            string key = element.GetAttributeValue<string>("Key");
            RecordType recordType = element.GetAttributeValue<RecordType>("RecordType");

            Tei parent = tag.Records
                .Where(r => r.Type == recordType)
                .SelectMany(r => r.Teis)
                .FirstOrDefault(t => t.Key == key);

            if (parent == null) {
                throw new XmlParsingException($"No TEI defined in spec [{tag.AtaSpec.Id}] with " +
                                              $"a key of {key} for tag format of {tag.Format} and " +
                                              $"record type of {recordType}.", element.GetLineNumber());
            }

            string optionsId = element.GetAttributeValueOrDefault<string>("Options", null);
            OptionCollection options = null;
            if (!string.IsNullOrWhiteSpace(optionsId) && !predefinedOptions.TryGetValue(optionsId, out options)) {
                throw new XmlParsingException($"OptionCollection with id {optionsId} doesn't exist", element.GetLineNumber());
            }
            
            // Each Condition receives the resolved parent TEI and record type, which its child
            // workflow TEIs need to find their spec definitions.
            IEnumerable<WorkflowTeiCondition> conditions = element
                .Elements(ElementNames.Condition)
                .Select(e => WorkflowTeiCondition(e, parent, recordType, predefinedOptions));

            return new ActionWorkflowTei(parent, conditions) {
                RecordType = recordType,
                InputType = element.GetAttributeValueOrDefault(AttributeNames.InputType, InputType.Text),
                IsEnabled = element.GetAttributeValueOrDefault(AttributeNames.IsEnabled, defaultValue: true),
                IsVisible = element.GetAttributeValueOrDefault(AttributeNames.IsVisible, defaultValue: true),
                DefaultValue = element.GetAttributeValueOrDefault(AttributeNames.DefaultValue, string.Empty),
                CanOverrideDefaultValue = element.GetAttributeValueOrDefault(AttributeNames.CanOverrideDefaultValue, defaultValue: true),
                Options = options
            };
        }

        /// <summary>
        /// Value picks which of the parent TEI's spec conditions applies, and the child WorkflowTei
        /// elements are resolved through it. Description defaults to null.
        /// </summary>
        internal static WorkflowTeiCondition WorkflowTeiCondition(XElement element, Tei parent, RecordType recordType, IReadOnlyDictionary<string, OptionCollection> predefinedOptions) {
            element.CheckName(ElementNames.Condition);

            if (parent == null) {
                throw new ArgumentNullException(nameof(parent));
            }

            string value = element.GetAttributeValue<string>(AttributeNames.Value);
            string description = element.GetAttributeValueOrDefault<string>(AttributeNames.Description, null);

            IEnumerable<WorkflowTei> teis = element
                .Elements(ElementNames.WorkflowTei)
                .Select(e => ChildWorkflowTei(e, parent, recordType, value, predefinedOptions));

            return new WorkflowTeiCondition(value, description, teis);
        }

        /// <summary>
        /// Resolves a conditional TEI in two steps: first the owner's SpecTeiCondition whose Value
        /// equals value, then the Tei with this Key in that condition's Teis. For value "Y" and Key
        /// "K", the spec must give the owner a Condition with Value "Y" that lists a Tei keyed K.
        /// Both comparisons are ordinal and case-sensitive.
        /// </summary>
        internal static WorkflowTei ChildWorkflowTei(XElement element, Tei owner, RecordType recordType, string value, IReadOnlyDictionary<string, OptionCollection> predefinedOptions) {
            element.CheckName(ElementNames.WorkflowTei);

            if (owner == null) {
                throw new ArgumentNullException(nameof(owner));
            }

            if (predefinedOptions == null) {
                throw new ArgumentNullException(nameof(predefinedOptions));
            }

            string key = element.GetAttributeValue<string>(AttributeNames.Key);

            SpecTeiCondition condition = owner.Conditions.FirstOrDefault(c => c.Value == value);
            if (condition == null) {
                throw new XmlParsingException($"No condition exists for parent tei for value of {value}", element.GetLineNumber());
            }

            Tei baseTei = condition.Teis.FirstOrDefault(tei => tei.Key == key);
            if (baseTei == null) {
                throw new XmlParsingException($"No TEI defined in spec for conditional value of {key}.", element.GetLineNumber());
            }

            string optionsId = element.GetAttributeValueOrDefault<string>("Options", null);
            OptionCollection options = null;
            if (!string.IsNullOrWhiteSpace(optionsId) && !predefinedOptions.TryGetValue(optionsId, out options)) {
                throw new XmlParsingException($"OptionCollection with id {optionsId} doesn't exist", element.GetLineNumber());
            }

            // Uses the same attribute defaults as WorkflowTei, but the DefaultValue and DateOffset
            // exclusivity check is not applied here.
            return new WorkflowTei(baseTei) {
                RecordType = recordType,
                InputType = element.GetAttributeValueOrDefault(AttributeNames.InputType, InputType.Text),
                IsEnabled = element.GetAttributeValueOrDefault(AttributeNames.IsEnabled, defaultValue: true),
                IsVisible = element.GetAttributeValueOrDefault(AttributeNames.IsVisible, defaultValue: true),
                DefaultValue = element.GetAttributeValueOrDefault(AttributeNames.DefaultValue, string.Empty),
                CanOverrideDefaultValue = element.GetAttributeValueOrDefault(AttributeNames.CanOverrideDefaultValue, defaultValue: true),
                Options = options,
                DateOffset = element.GetAttributeValueOrDefault(AttributeNames.DateOffset, 0)
            };
        }

        /// <summary>
        /// A missing Link child gives null. When the child is present, Tei and RecordType are both
        /// read without a fallback.
        /// </summary>
        internal static Link Link(XElement linkElement) {
            if (linkElement == null) {
                return null;
            }

            return new Link {
                Tei = linkElement.GetAttributeValue<string>(AttributeNames.Tei),
                RecordType = linkElement.GetAttributeValue<RecordType>(AttributeNames.RecordType)
            };
        }

        #endregion Spec Elements
    }
}
