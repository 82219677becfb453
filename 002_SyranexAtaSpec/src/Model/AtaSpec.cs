/*
 * Describes one spec: an id, display text, EPC filter options and at most one Tag per
 * TagFormatType. The constructor points each tag back at this spec. Validation picks the tag whose
 * format matches the data's table of contents and hands the work to it.
 */
using System;
using System.Collections.Generic;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Validation;

namespace Syranex.Ata.Spec.Model
{
    public class AtaSpec
    {
        public AtaSpec(string id, IEnumerable<Tag> tags, OptionCollection epcFilterOptions, string display)
        {
            if(tags == null)
            {
                throw new ArgumentNullException(nameof(tags));
            }

            Id = id ?? throw new ArgumentNullException(nameof(id));
            // Each tag's AtaSpec back-reference is set before it is added. Two tags with the same
            // Format make Add throw, after earlier tags already point at this spec.
            var tempTags = new Dictionary<TagFormatType, Tag>();
            foreach(var tag in tags)
            {
                tag.AtaSpec = this;
                tempTags.Add(tag.Format, tag);
            }
            Tags = new System.Collections.ObjectModel.ReadOnlyDictionary<TagFormatType, Tag>(tempTags);
            EpcFilterOptions = epcFilterOptions ?? throw new ArgumentNullException(nameof(epcFilterOptions));
            Display = display;
        }

        public string Id { get; }

        public string Display { get; }

        public IReadOnlyDictionary<TagFormatType, Tag> Tags { get; }

        public OptionCollection EpcFilterOptions { get; }

        public TagValidationResult Validate(TagData dataToValidate)
        {
            if(!Tags.TryGetValue(dataToValidate.TableOfContents.TagFormat, out var tag))
            {
                // No tag for the format gives null rather than a failed result, so callers must
                // check for null. dataToValidate must not be null.
                return null;
            }

            return tag.Validate(dataToValidate);
        }

        /// <summary>
        /// An unknown format returns null instead of throwing as the indexer would.
        /// </summary>
        public Tag GetTag(TagFormatType tagFormat)
        {
            if(!Tags.ContainsKey(tagFormat))
            {
                return null;
            }

            return Tags[tagFormat];
        }
    }
}
