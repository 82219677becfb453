using System.Collections.Generic;
using System.Linq;

using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Rfid;
using Syranex.Ata.Spec.Utilities;

namespace Syranex.Ata.Spec.Rfid
{
    /// <summary>
    /// Splits large reads and writes into chunks within the client's per-operation word limits.
    /// </summary>
    public static class ActionHelper
    {
        /// <summary>
        /// Creates read actions.
        /// </summary>
        /// <param name="client"> The client. </param>
        /// <param name="epcTidData"> The epc tid data. </param>
        /// <param name="bank"> The bank. </param>
        /// <param name="wordOffset"> The word offset. </param>
        /// <param name="wordCount"> The word count. </param>
        /// <returns> collection of <see cref="IRfidAction"/>. </returns>
        public static IEnumerable<IRfidAction> CreateReadActions(
            IRfidClient client,
            EpcTidData epcTidData,
            Bank bank,
            int wordOffset,
            int wordCount)
        {
            var range = new Range(wordOffset, wordCount);
            // Each chunk becomes its own action, so a failed chunk is retried alone by the runner.
            return range.Split(client.MaxWordsPerRead, false)
                        .Select(r => new ReadAction(client, epcTidData, bank, r.Start, r.Length));
        }

        /// <summary>
        /// Creates write actions.
        /// </summary>
        /// <param name="client"> The client. </param>
        /// <param name="epcTidData"> The epc tid data. </param>
        /// <param name="bank"> The bank. </param>
        /// <param name="wordOffset"> The word offset. </param>
        /// <param name="data"> The data. </param>
        /// <returns> collection of <see cref="IRfidAction"/>. </returns>
        public static IEnumerable<IRfidAction> CreateWriteActions(
            IRfidClient client,
            EpcTidData epcTidData,
            Bank bank,
            int wordOffset,
            byte[] data)
        {
            // The ranges are in bytes, so the word limit is doubled. For example, with a limit of
            // 16 words, 40 bytes split into 32 + 8 bytes.
            IEnumerable<Range> writeRanges = new Range(0, data.Length).Split(client.MaxWordsPerWrite * 2, false);
            foreach (Range range in writeRanges)
            {
                // Converts a byte offset back to words. For example, byte 32 with wordOffset 10
                // gives word 26. An odd data length leaves half a word in the last chunk.
                int wordIndex = range.Start / 2 + wordOffset;
                IEnumerable<byte> subdata = data.Skip(range.Start).Take(range.Length);
                yield return new WriteAction(client, epcTidData, bank, wordIndex, subdata);
            }
        }
    }
}
