/*
 * Read-only sequence of record view models plus a settable current selection.
 */
using System.Collections.Generic;

namespace Syranex.Ata.Validator.TagViewer.Records
{
    public interface IRecordsViewModel
    {
        RecordViewModel SelectedRecord { get; set; }
        IEnumerable<RecordViewModel> Records { get;}
    }
}
