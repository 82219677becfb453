/*
 * Wraps a user bank read together with the EPC, TID and matched profile as one TagData, and passes
 * CRC checks straight through to the underlying read result.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Model;

namespace Syranex.Ata.Spec.Operations
{
    public class ReadAtaTagResult
    {
        private readonly ReadUserBankResult _readUserResult;

        internal ReadAtaTagResult(EpcData epc, TidData tid, ReadUserBankResult readUserResult, TagProfile tagProfile)
        {
            _readUserResult = readUserResult;
            TagProfile = tagProfile;
            
            // TagData shares the TOC and record list of the read result, and Epc may be null when
            // the caller skipped EPC verification.
            TagData = new TagData
            {
                Epc = epc,
                Tid = tid,
                TableOfContents = readUserResult.TableOfContents,
                Records = readUserResult.DataRecords
            };
        }

        public TagProfile TagProfile { get; }

        public TagData TagData { get; }

        public bool IsCrcCorrect(TocData toc)
        {
            return _readUserResult.IsCrcCorrect(toc);
        }

        public bool IsCrcCorrect(RecordData record)
        {
            return _readUserResult.IsCrcCorrect(record);
        }

        public ushort GetCalculatedCrc(object key)
        {
            return _readUserResult.GetCalculatedCrc(key);
        }
    }
}
