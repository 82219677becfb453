using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Properties;
using Syranex.Ata.Spec.Utilities;

namespace Syranex.Ata.Spec.Validation.TagRules
{
    /// <summary>
    /// For single-record tags without the CRC-written flag, checks that the encoded record content
    /// fills the space after the header.
    /// </summary>
    public class SingleRecordCrcRule : ITagValidationRule
    {
        public ITagValidation Validate(TagData tagData)
        {
            var result = new TagValidation(tagData);

            // Check the TOC for the single record CRC flag first.
            if (tagData.TableOfContents.TagFormat == TagFormatType.DualRecord ||
                tagData.TableOfContents.TagFormat == TagFormatType.MultiRecord)
                return result;
            if (tagData.TableOfContents.IsCrcWritten)
                return result;

            // Otherwise, we should expect a CRC layout.
            // A tag with no record has no content to check; RequireRecordRule reports the missing record.
            var record = tagData.Records.FirstOrDefault();
            if (record == null)
                return result;

            uint headerSize = tagData.TableOfContents.HeaderSize;
            // Unsigned subtraction: if HeaderSize exceeds AtaMemorySize the result wraps to a very
            // large value.
            uint crcLength = tagData.TableOfContents.AtaMemorySize - headerSize;

            // Get the data length
            var encoded = AsciiEncoder.Encode(record.Content.AsTeiString(), 0);
            // Rounds the encoded length up to an even count, then halves it, e.g. 7 gives 4 and 8
            // gives 4.
            var encodedWordCount = ((encoded.Length + encoded.Length % 2)) / 2;

            // The calculated CRC length should take up the space remaining in the tag.
            if (encodedWordCount < crcLength)
                result.AddError(record, string.Format(
                    Resources.Validation_Tag_SingleRecordCrcRule_CrcDoesNotExist,
                    encodedWordCount, crcLength));

            return result;
        }
    }
}
