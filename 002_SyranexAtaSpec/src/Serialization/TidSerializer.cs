/*
 * Turns raw TID bytes into TidData by slicing their hex form into fixed fields and, when a tag
 * profile matches, adding that profile's name and manufacturer.
 */
using System.Collections.Generic;
using System.Linq;

using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Model;

namespace Syranex.Ata.Spec.Serialization
{
    public class TidSerializer
    {
        private readonly IReadOnlyCollection<TagProfile> _tagProfiles;

        public TidSerializer(IEnumerable<TagProfile> tagProfiles)
        {
            _tagProfiles = tagProfiles.ToList();
        }

        public TidData Deserialize(byte[] data)
        {
            var hex = data.AsHexString();

            // Offsets count hex characters, not bytes: hex E2003412ABCD gives ClassId E2,
            // MaskDesignerId 003, ModelNumber 412 and TidHeader ABCD; a string shorter than 12
            // characters makes Substring throw.
            var result = new TidData
                         {
                             ClassId = hex.Substring(0, 2),
                             MaskDesignerId = hex.Substring(2, 3),
                             ModelNumber = hex.Substring(5, 3),
                             TidHeader = hex.Substring(8, 4),
                             RawTid = data
                         };

            var tagProfile = _tagProfiles.Find(result);

            // With no matching profile, TagType and TagManufacturer keep their defaults.
            if (tagProfile != null)
            {
                result.TagType = tagProfile.Name;
                result.TagManufacturer = tagProfile.Manufacturer;
            }

            return result;
        }
    }
}
