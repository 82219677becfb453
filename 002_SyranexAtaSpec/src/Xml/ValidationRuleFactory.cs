/*
 * Turns a rule element into the matching rule object by its local name, with one method for each
 * rule level: Tei, record and tag. Each case label is nameof the class it builds, so the accepted
 * element name is exactly the class name, and renaming a class changes which XML it reads. The
 * chosen constructor receives the whole element and parses its own attributes. Any unlisted name
 * throws a plain Exception naming the element, which aborts loading of whatever contains the rule.
 */
using Syranex.Ata.Spec.Extensions;
using System;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    public static class ValidationRuleFactory
    {
        /// <summary>
        /// Matching uses LocalName, so an XML namespace on the element is ignored. String switch
        /// comparison is ordinal and case-sensitive, so a name like teirule falls to the default
        /// case.
        /// </summary>
        public static ITeiValidationRule TeiValidationRuleFactory(XElement teiValidationRuleElement)
        {
            switch (teiValidationRuleElement.Name.LocalName)
            {
                case nameof(AllowableValueRule):
                    return new AllowableValueRule(teiValidationRuleElement);
                case nameof(DateRule):
                    return new DateRule(teiValidationRuleElement);
                case nameof(LengthRule):
                    return new LengthRule(teiValidationRuleElement);
                case nameof(RegexRule):
                    return new RegexRule(teiValidationRuleElement);
                case nameof(TeiRule):
                    return new TeiRule(teiValidationRuleElement);
                default:
                    throw new Exception("No rule exists with the name: " + teiValidationRuleElement.Name.LocalName);
            }
        }

        /// <summary>
        /// Record and SpecTeiCondition call this for each child of their ValidationRules wrapper.
        /// For example, an element named UniqueRule yields a UniqueRule whose Exclusions come from
        /// its attribute, while an element named UniqueRecordRule falls to the default case and
        /// throws, because that class is only listed at tag level.
        /// </summary>
        public static IRecordValidationRule RecordValidationRuleFactory(XElement recordValidationRuleElement)
        {
            switch (recordValidationRuleElement.Name.LocalName)
            {
                case nameof(EncodingRule):
                    return new EncodingRule(recordValidationRuleElement);
                case nameof(LotNumberRule):
                    return new LotNumberRule(recordValidationRuleElement);
                case nameof(ManufacturerCodeRule):
                    return new ManufacturerCodeRule(recordValidationRuleElement);
                case nameof(RequireRule):
                    return new RequireRule(recordValidationRuleElement);
                case nameof(SerialNumberRule):
                    return new SerialNumberRule(recordValidationRuleElement);
                case nameof(UidConstructRule):
                    return new UidConstructRule(recordValidationRuleElement);
                case nameof(UniqueRule):
                    return new UniqueRule(recordValidationRuleElement);
                case nameof(WeightRule):
                    return new WeightRule(recordValidationRuleElement);
                case nameof(MultipleAllowedRule):
                    return new MultipleAllowedRule(recordValidationRuleElement);
                case nameof(EmbeddedLifePartDataRule):
                    return new EmbeddedLifePartDataRule(recordValidationRuleElement);
                case nameof(EmbeddedLifePartDataUniqueRule):
                    return new EmbeddedLifePartDataUniqueRule(recordValidationRuleElement);
                case nameof(EmbeddedLifePartDataMultipleAllowedRule):
                    return new EmbeddedLifePartDataMultipleAllowedRule(recordValidationRuleElement);
                case nameof(RequireOrderRule):
                    return new RequireOrderRule(recordValidationRuleElement);

                default:
                    throw new Exception("No rule exists with the name: " + recordValidationRuleElement.Name.LocalName);
            }
        }

        /// <summary>
        /// Returns tag-level rules. RequireRecordRule and UniqueRecordRule parse comma-separated
        /// RecordType names, so they can still throw on a bad entry after the name has matched.
        /// </summary>
        public static ITagValidationRule TagValidationRuleFactory(XElement tagValidationRuleElement)
        {
            switch (tagValidationRuleElement.Name.LocalName)
            {
                case nameof(CurrentDataContentRule):
                    return new CurrentDataContentRule(tagValidationRuleElement);
                case nameof(CorrectedTagMatchRule):
                    return new CorrectedTagMatchRule(tagValidationRuleElement);
                case nameof(UniqueRecordRule):
                    return new UniqueRecordRule(tagValidationRuleElement);
                case nameof(RequireRecordRule):
                    return new RequireRecordRule(tagValidationRuleElement);
                case nameof(PayloadFormatRule):
                    return new PayloadFormatRule(tagValidationRuleElement);
                case nameof(SingleRecordCrcRule):
                    return new SingleRecordCrcRule(tagValidationRuleElement);

                default:
                    throw new Exception("No rule exists with the name: " + tagValidationRuleElement.Name.LocalName);
            }
        }

    }
}
