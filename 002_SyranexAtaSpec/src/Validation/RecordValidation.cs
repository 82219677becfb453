/*
 * Holds the validation errors for one record, each paired with the record entry it concerns. The
 * first constructor gives every entry the same messages, and the params constructor forwards to
 * it. The third constructor takes pairs that were built beforehand. RecordValidationResult keeps
 * only instances whose HasErrors is true.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Xml;
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Ata.Spec.Validation
{
    /// <summary>
    /// Represents validations errors at the record level.  Can either be errors with the record as a whole (record number, etc) or multiple
    /// tags within a record.
    /// </summary>
    public class RecordValidation
    {

        public RecordValidation(RecordData record, IEnumerable<RecordEntry> teis, IEnumerable<string> errors)
        {
            Record = record;
            // ToList runs once per entry, so each entry gets its own copy of the messages and
            // adding to one list leaves the others unchanged. A null teis leaves the list null.
            RecordEntryErrorsList = teis?.Select(t => new RecordEntryErrors { RecordEntry = t, Errors = errors.ToList() })
                .ToList();
        }

        public RecordValidation(RecordData record, IEnumerable<RecordEntry> teis, params string[] errors) : this(record, teis, errors.AsEnumerable())
        {
        }

        public RecordValidation(RecordData record, IEnumerable<RecordEntryErrors> recordEntryErrors)
        {
            Record = record;
            RecordEntryErrorsList = recordEntryErrors;
        }

        /// <summary>
        /// A null list counts as no errors, and so does a list whose entries all have empty Errors.
        /// </summary>
        public bool HasErrors => RecordEntryErrorsList?.Any(x => x.Errors.Count > 0) ?? false;
        public RecordData Record { get; }
        public IEnumerable<RecordEntryErrors> RecordEntryErrorsList { get; }

        /// <summary>
        /// The cast is needed because null fits both the entries constructor and the prebuilt-pairs
        /// constructor; it picks the entries one, which leaves the list null, so HasErrors is
        /// false.
        /// </summary>
        public static RecordValidation Success(RecordData record) => new RecordValidation(record, (IEnumerable<RecordEntry>)null);
    }

    public class RecordEntryErrors
    {
        public RecordEntry RecordEntry { get; set; }
        public List<string> Errors { get; set; }
    }
}
