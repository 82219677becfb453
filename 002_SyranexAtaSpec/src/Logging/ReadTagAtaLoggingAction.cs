namespace Syranex.Ata.Spec.Logging
{
    using System.Collections.Generic;
    using Syranex.Ata.Spec.Data;
    using Syranex.Ata.Spec.Exceptions;

    /// <summary>
    ///     Represents a ATA factory read tag action which can be logged.
    /// </summary>
    public class ReadTagAtaLoggingAction : AtaLoggingActionBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ReadTagAtaLoggingAction" /> class.
        /// </summary>
        /// <param name="tagData">
        ///     The tag data.
        /// </param>
        public ReadTagAtaLoggingAction(TagData tagData)
            : base(tagData, false)
        {
        }

        /// <summary>
        ///     Generates the logging dictionary.
        /// </summary>
        /// <returns>
        ///     <see cref="Dictionary{TKey,TValue}" /> for key=>value pairs.
        /// </returns>
        protected override Dictionary<string, string> GenerateLoggingDictionary()
        {
            // Entries are added on top of the base ones, so reusing a base key would make Add
            // throw.
            var dictionary = base.GenerateLoggingDictionary();

            // Add the action.
            dictionary.Add(ActionHeader, "Read");

            // Records are visited in TagData order, which decides the record logged per type.
            // Other record types are not logged; with no records, only base entries and the action
            // remain.
            foreach (var record in TagData.Records)
            {
                // Only the first record of each type is logged; the ContainsKey check skips later
                // ones, because Dictionary.Add throws on a duplicate key.
                if (record.Type == RecordType.Birth && !dictionary.ContainsKey(BirthRecordHeader))
                {
                    dictionary.Add(BirthRecordHeader, RecordToString(record));
                }

                if (record.Type == RecordType.Lifecycle && !dictionary.ContainsKey(LifecycleRecordHeader))
                {
                    dictionary.Add(LifecycleRecordHeader, RecordToString(record));
                }

                if (record.Type == RecordType.CurrentData && !dictionary.ContainsKey(CurrentDataRecordHeader))
                {
                    dictionary.Add(CurrentDataRecordHeader, RecordToString(record));
                }

                if (record.Type == RecordType.UserScratchpad && !dictionary.ContainsKey(UserScratchpadRecordHeader))
                {
                    dictionary.Add(UserScratchpadRecordHeader, RecordToString(record));
                }
            }

            return dictionary;
        }
    }
}
