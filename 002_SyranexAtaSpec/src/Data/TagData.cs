/*
 * Aggregates a tag's EPC and TID data, its table of contents and its records, and deep-copies them
 * through each part's own Clone.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Ata.Spec.Data
{
    public class TagData
    {
        /// <summary>
        /// Epc and Tid stay null here, so readers must allow for that.
        /// </summary>
        public TagData()
        {
            TableOfContents = new TocData();
            Records = new List<RecordData>();
        }

        public EpcData Epc { get; set; }
        public TidData Tid { get; set; }
        public TocData TableOfContents { get; set; }
        public IList<RecordData> Records { get; set; }

        /// <summary>
        /// Yields null, not an empty sequence, when Records is null.
        /// </summary>
        public IEnumerable<RecordDescriptor> RecordDescriptors => Records?.Select(r => r.Descriptor);

        public TagData Clone()
        {
            return new TagData
            {
                Epc = Epc?.Clone(),
                Tid = Tid?.Clone(),
                TableOfContents = TableOfContents?.Clone(),
                Records = Records?.Select(r => r.Clone()).ToList()
            };
        }
    }
}
