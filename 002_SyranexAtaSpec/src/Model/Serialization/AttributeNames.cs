namespace Syranex.Ata.Spec.Model.Serialization {
    /// <summary>
    /// XML attribute names read by Read; each value is its own name.
    /// </summary>
    internal static class AttributeNames {
        /// <summary>
        /// XML matching is case-sensitive, so each value must be spelled exactly as in the model
        /// files. Renaming a constant is harmless, but changing its string stops that attribute
        /// from being found.
        /// </summary>
        internal const string AtaSpecId = "AtaSpecId";
        internal const string BusinessDataVersion = "BusinessDataVersion";
        internal const string CanOverrideDefaultValue = "CanOverrideDefaultValue";
        internal const string DataRecordVersion = "DataRecordVersion";
        internal const string DateOffset = "DateOffset";
        internal const string DefaultValue = "DefaultValue";
        internal const string DelimiterKey = "DelimiterKey";
        /// <summary>
        /// Description and Tei also name elements in ElementNames. An element and an attribute with
        /// the same text are matched separately.
        /// </summary>
        internal const string Description = "Description";
        internal const string Display = "Display";
        internal const string Encoding = "Encoding";
        internal const string EpcFilterOptions = "EpcFilterOptions";
        internal const string Exclusions = "Exclusions";
        internal const string Format = "Format";
        internal const string HeaderSize = "HeaderSize";
        /// <summary>
        /// In the model XML, Id declares an entry and Ref points to one. The tests expect an
        /// unmatched Ref to fail with the line of the referring element.
        /// </summary>
        internal const string Id = "Id";
        internal const string IgnoreWhenEmpty = "IgnoreWhenEmpty";
        internal const string InputType = "InputType";
        internal const string IsCorrectedTag = "IsCorrectedTag";
        internal const string IsCrcWritten = "IsCrcWritten";
        internal const string IsEnabled = "IsEnabled";
        internal const string IsReplacementTag = "IsReplacementTag";
        internal const string IsTimestampIncluded = "IsTimestampIncluded";
        internal const string IsVisible = "IsVisible";
        internal const string Key = "Key";
        internal const string Max = "Max";
        internal const string MaxNumberOfEntries = "MaxNumberOfEntries";
        internal const string Min = "Min";
        internal const string Name = "Name";
        internal const string OptionCollectionRef = "OptionCollectionRef";
        internal const string Pattern = "Pattern";
        internal const string RecordDescriptorSize = "RecordDescriptorSize";
        internal const string RecordType = "RecordType";
        internal const string Ref = "Ref";
        internal const string TagFormat = "TagFormat";
        internal const string Tei = "Tei";
        internal const string TeiOrder = "TeiOrder";
        internal const string TeiSource = "TeiSource";
        internal const string Teis = "Teis";
        internal const string Type = "Type";
        internal const string UseLongPointers = "UseLongPointers";
        internal const string Value = "Value";
        internal const string Version = "Version";
    }
}
