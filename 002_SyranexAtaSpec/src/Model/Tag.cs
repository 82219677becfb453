/*
 * Spec definition of one tag layout: a format, a table of contents, an ordered read-only list of
 * records, and tag-level validation rules. CreateDataObject builds a TagData skeleton from the
 * definition. Validate checks a TagData against the tag rules and against the spec record of each
 * record's type. DetermineCurrentData merges the current-data and part-history records of a
 * multi-record tag into one list of current values. It reads AtaSpec when it meets a part-history
 * record, so AtaSpec must be set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Validation;

namespace Syranex.Ata.Spec.Model
{
    public class Tag
    {
        readonly List<ITagValidationRule> _validationRules;

        public Tag(TagFormatType format, TableOfContents toc, IEnumerable<Record> records)
        {
            if (records == null) throw new ArgumentNullException(nameof(records));

            Format = format;
            TableOfContents = toc ?? throw new ArgumentNullException(nameof(toc));
            // The records are copied, so later changes to the caller's sequence do not reach the
            // tag.
            Records = new List<Record>(records).AsReadOnly();
            _validationRules = new List<ITagValidationRule>();
        }

        public TagFormatType Format { get; }
        public TableOfContents TableOfContents { get; }
        public IReadOnlyList<Record> Records { get; }

        public IEnumerable<ITagValidationRule> ValidationRules => _validationRules.AsEnumerable();
        public AtaSpec AtaSpec { get; internal set; }

        public TagData CreateDataObject(TagProfile tagProfile = null)
        {
            // Part-history records are left out of the new data object.
            var recordDatas = Records
                .Where(x => x.Type != RecordType.PartHistory)
                .Select(r => r.CreateDataObject(tagProfile));
            // Without a profile, AtaMemorySize is 0. The other TOC values come from this tag's
            // TableOfContents and Format.
            return new TagData
            {
                TableOfContents = new TocData
                {
                    Version = TableOfContents.Version,
                    TagFormat = this.Format,
                    IsReplacementTag = this.TableOfContents.IsReplacementTag,
                    IsTimestampIncluded = this.TableOfContents.IsTimestampIncluded,
                    IsCorrectedTag = this.TableOfContents.IsCorrectedTag,
                    IsCrcWritten = this.TableOfContents.IsCrcWritten,
                    RecordDescriptorSize = this.TableOfContents.RecordDescriptorSize,
                    HeaderSize = this.TableOfContents.HeaderSize,
                    AtaMemorySize = tagProfile?.UserBankSize ?? 0,
                },
                Records = new List<RecordData>(recordDatas)
            };
        }

        /// <summary>
        /// Only multi-record tags have a current-data view; other formats get an empty result.
        /// Records are applied in tagData order, so a later record overwrites an earlier value for
        /// the same TEI. Entries left empty or whitespace are dropped at the end.
        /// </summary>
        public IEnumerable<RecordEntry> DetermineCurrentData(TagData tagData)
        {
            if (!Format.Equals(TagFormatType.MultiRecord)) return Enumerable.Empty<RecordEntry>();

            const string hazTei = "HAZ";
            var cur = Records.FirstOrDefault(r => r.Type.Equals(RecordType.CurrentData)) ?? throw new KeyNotFoundException("Spec doesn't contain a definition for current data record.");
            // Seeds one empty entry per current-data TEI of the spec, in spec order. Data TEIs
            // that have no slot here are ignored.
            var currentData = new List<RecordEntry>(cur.Teis.Select(t => new RecordEntry(t.Key, string.Empty)));

            var recordsToProcess = tagData.Records.Where(r => r.Type.Equals(RecordType.CurrentData) || r.Type.Equals(RecordType.PartHistory));
            // HAZ values are kept apart in a rolling window of the last three seen across all
            // records. For example, A, B, C, D leaves B, C, D.
            var hazValues = new List<string>();
            foreach (var record in recordsToProcess)
            {
                foreach (var entry in record.Content)
                {
                    if (HandleHazEntry(entry, hazValues)) continue;

                    // In a current-data record, a PNO entry fills the PNR slot.
                    var lookupTei = DetermineLookupTei(record, entry);
                    var curEntry = currentData.FirstOrDefault(e => e.Tei.Equals(lookupTei));
                    if (curEntry == null) continue;
                    curEntry.Value = entry.Value;
                }

                // After a part-history record, the TEIs that its action code removes are taken
                // out, so later records can no longer fill them. Removing a key that is already
                // gone has no effect.
                var teisToRemove = DetermineTeisToRemove(record);
                foreach (var teiToRemove in teisToRemove)
                {
                    var curEntry = currentData.FirstOrDefault(e => e.Tei.Equals(teiToRemove));
                    currentData.Remove(curEntry);
                }

            }

            // The kept HAZ values go in just before the HAZ slot, oldest first. The slot itself
            // stays empty and is dropped below. If no HAZ slot is left, the values are discarded.
            var index = currentData.FindIndex(e => e.Tei.Equals(hazTei));
            if (index >= 0) currentData.InsertRange(index, hazValues.Select(v => new RecordEntry(hazTei, v)));

            currentData.RemoveAll(e => string.IsNullOrWhiteSpace(e.Value));
            return currentData;

            bool HandleHazEntry(RecordEntry entry, IList<string> values)
            {
                if (!entry.Tei.Equals(hazTei)) return false;
                if (values.Count == 3) values.RemoveAt(0);
                values.Add(entry.Value);
                return true;
            }

            string DetermineLookupTei(RecordData record, RecordEntry entry)
            {
                if (record.Type.Equals(RecordType.CurrentData) && entry.Tei.Equals("PNO")) return "PNR";
                return entry.Tei;
            }
        }

        /// <summary>
        /// Reads the ACT value of a part-history record. It then finds the matching condition on
        /// the ACT TEI of the part-history record in AtaSpec's multi-record tag, and returns the
        /// current-data TEI keys that condition removes. Any other record type, or a missing ACT
        /// TEI or condition, gives an empty list.
        /// </summary>
        IEnumerable<string> DetermineTeisToRemove(RecordData record)
        {
            var teisToRemove = new List<string>();

            if (!record.Type.Equals(RecordType.PartHistory))
                return teisToRemove;

            var actionCode = record.Content.FirstOrDefault(x => x.Tei.Equals("ACT"))?.Value;
            var tei = AtaSpec.Tags.FirstOrDefault(x => x.Value.Format == TagFormatType.MultiRecord).Value.Records
                .FirstOrDefault(x => x.Type == RecordType.PartHistory).Teis.FirstOrDefault(x => x.Key.Equals("ACT"));
            if (tei == null)
                return teisToRemove;

            var condition = tei.Conditions.FirstOrDefault(x => x.Value == actionCode);
            if (condition == null)
                return teisToRemove;

            foreach (var recordTeiRemove in condition.RecordTeiRemoves.Where(x => x.RecordType == RecordType.CurrentData))
            {
                teisToRemove.AddRange(recordTeiRemove.TeisToRemove);
            }

            return teisToRemove;
        }

        /// <summary>
        /// A data record whose type has no spec record gets an error result instead of an
        /// exception.
        /// </summary>
        public TagValidationResult Validate(TagData tagData)
        {
            var tagValidations = ValidateTag(tagData);
            var recordValidations = tagData.Records.Select(ValidateRecord);
            return new TagValidationResult(tagValidations, recordValidations);
        }

        RecordValidationResult ValidateRecord(RecordData recordData)
        {
            var record = Records.FirstOrDefault(x => x.Type == recordData.Type);
            if (record == null)
            {
                return new RecordValidationResult(recordData, $"Record type {recordData.Type} doesn't exist in spec.");
            }

            return record.Validate(recordData);
        }

        IEnumerable<ITagValidation> ValidateTag(TagData tagData)
        {
            return ValidationRules.Select(vr => vr.Validate(tagData));
        }

        internal void AddValidationRules(IEnumerable<ITagValidationRule> validationRules)
        {
            // A null rule set counts as empty.
            validationRules = validationRules ?? Enumerable.Empty<ITagValidationRule>();
            _validationRules.AddRange(validationRules);
        }
    }
}
