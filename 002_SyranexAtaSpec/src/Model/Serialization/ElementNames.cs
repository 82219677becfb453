namespace Syranex.Ata.Spec.Model.Serialization {
    /// <summary>
    /// XML element names read by Read; each value is its own name.
    /// </summary>
    internal static class ElementNames {
        /// <summary>
        /// Values are compared case-sensitively against element names in the model files. Changing
        /// a string stops elements of the old spelling from being read, even though the constant
        /// keeps its name.
        /// </summary>
        internal const string ActionWorkflowTei = "ActionWorkflowTei";
        internal const string AllowableValueRule = "AllowableValueRule";
        internal const string AtaSpec = "AtaSpec";
        /// <summary>
        /// The list is alphabetical. Adding a name out of order does not change behaviour, but
        /// keeping the order makes duplicates easy to spot.
        /// </summary>
        internal const string Condition = "Condition";
        internal const string CorrectedTagMatchRule = "CorrectedTagMatchRule";
        internal const string CurrentDataContentRule = "CurrentDataContentRule";
        internal const string DateRule = "DateRule";
        internal const string Description = "Description";
        internal const string EmbeddedCategoryGroupRules = "EmbeddedCategoryGroupRules";
        internal const string EmbeddedLifePartDataRule = "EmbeddedLifePartDataRule";
        internal const string EncodingRule = "EncodingRule";
        internal const string EpcSettings = "EpcSettings";
        internal const string Filter = "Filter";
        internal const string Group = "Group";
        internal const string GroupCategory = "GroupCategory";
        internal const string LengthRule = "LengthRule";
        internal const string Link = "Link";
        internal const string LotNumberRule = "LotNumberRule";
        internal const string ManagerNumber = "ManagerNumber";
        internal const string ManufacturerCodeRule = "ManufacturerCodeRule";
        internal const string MultipleAllowedRule = "MultipleAllowedRule";
        internal const string Option = "Option";
        internal const string OptionCollection = "OptionCollection";
        internal const string PartNumber = "PartNumber";
        internal const string PayloadFormatRule = "PayloadFormatRule";
        internal const string Record = "Record";
        internal const string RecordTeiRemove = "RecordTeiRemove";
        internal const string RegexRule = "RegexRule";
        internal const string RequireOrderRule = "RequireOrderRule";
        internal const string RequireRecordRule = "RequireRecordRule";
        internal const string RequireRule = "RequireRule";
        internal const string SerialNumber = "SerialNumber";
        internal const string SerialNumberRule = "SerialNumberRule";
        internal const string SingleRecordCrcRule = "SingleRecordCrcRule";
        internal const string TableOfContents = "TableOfContents";
        internal const string Tag = "Tag";
        internal const string Tei = "Tei";
        internal const string UidConstructRule = "UidConstructRule";
        internal const string UniqueRecordRule = "UniqueRecordRule";
        internal const string UniqueRule = "UniqueRule";
        /// <summary>
        /// ValidationRules appears both at the top of the model and inside each Tei, so this one
        /// name is read at two depths.
        /// </summary>
        internal const string ValidationRules = "ValidationRules";
        internal const string WeightRule = "WeightRule";
        internal const string Workflow = "Workflow";
        internal const string WorkflowTei = "WorkflowTei";
    }
}
