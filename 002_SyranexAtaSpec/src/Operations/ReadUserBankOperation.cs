/*
 * Reads an ATA-formatted user bank and returns its table of contents, records and freshly
 * calculated CRCs. Invoke first reads the TOC header (words 0–4) and the trailer at the end of ATA
 * memory. It then takes one of two paths. In the short format, one record is read straight after
 * the header. In the standard format, the descriptor section is read and each record is then
 * fetched at its descriptor's address. Every parsed object is stored in a shared cache together
 * with the raw bytes it came from, and the CRCs are computed from those bytes. Each tag read goes
 * through ReadUser, which runs its actions synchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Rfid;
using Syranex.Ata.Spec.Serialization;
using Syranex.Ata.Spec.Utilities;
using Syranex.Logging;

namespace Syranex.Ata.Spec.Operations
{
    /// <summary>
    /// Operation for reading a tag's user bank.
    /// </summary>
    public class ReadUserBankOperation : OperationBase
    {
        public ReadUserBankOperation(IRfidClient client, int faultTolerance = 5, ILogManager logManager = null) : base(client, faultTolerance, logManager)
        {
            TocHeaderSerializer = new TocHeaderSerializer();
            TocTrailerSerializer = new TocTrailerSerializer();
            DescriptorSerializer = new RecordDescriptorSerializer();
            RecordSerializer = new DataRecordSerializer();
        }

        private TocTrailerSerializer TocTrailerSerializer { get; }
        private TocHeaderSerializer TocHeaderSerializer { get; }
        private RecordDescriptorSerializer DescriptorSerializer { get; }
        private DataRecordSerializer RecordSerializer { get; }

        public ReadUserBankResult Invoke(EpcTidData epcTidData, int blockSize,
            Action<RfidActionInfo> callback, CancellationToken cancellationToken = default(CancellationToken))
        {
            Log.Debug("ReadUserBankOperation started.");
            // Maps each parsed object to its raw bytes; the CRC code later hashes these bytes
            // instead of serializing the objects again.
            var dataCache = new Dictionary<object, byte[]>();
            var toc = GetToc(epcTidData, dataCache, callback, cancellationToken);
            if(!toc.IsShortFormat)
                return ReadStandardTagUserBank(epcTidData, blockSize, callback, toc, dataCache, cancellationToken);
            else
            {
                return ReadShortTagUserBank(epcTidData, callback, toc, dataCache, cancellationToken);
            }
        }
        
        private ReadUserBankResult ReadStandardTagUserBank(EpcTidData epcTidData, int blockSize,
            Action<RfidActionInfo> callback, TocData toc, Dictionary<object, byte[]> dataCache,
            CancellationToken cancellationToken)
        {
            // GetDescriptors is lazy, so each record read happens as its descriptor is yielded;
            // ToList forces all reads to finish before CalculateChecksums looks them up in the
            // cache.
            var records = GetDescriptors(epcTidData, blockSize, toc, dataCache, callback, cancellationToken)
                .Select(d => GetRecord(epcTidData, d, toc, dataCache, callback, cancellationToken)).ToList();
            var calculatedCrcs = CalculateChecksums(toc, records, blockSize, dataCache);
            Log.Debug("ReadUserBankOperation completed.");
            return new ReadUserBankResult(toc, records, calculatedCrcs);
        }

        private ReadUserBankResult ReadShortTagUserBank(EpcTidData epcTidData, Action<RfidActionInfo> callback,
            TocData toc, Dictionary<object, byte[]> dataCache, CancellationToken cancellationToken)
        {
            // The single record runs from word 4 up to the one-word trailer. For example,
            // AtaMemorySize 32 reads 27 words (words 4–30), and the trailer sits at word 31.
            var data = ReadUser(epcTidData, 4, (int)toc.AtaMemorySize - 5, callback, cancellationToken);
            var recordData = RecordSerializer.Deserialize(data);
            var records = new List<RecordData> { recordData };
            // The TOC CRC covers the cached header bytes followed by the record bytes.
            var tocCrcData = dataCache[toc.Header].Concat(data).ToArray();
            Crc16Ccitt crcCalculator = new Crc16Ccitt(0xFFFF);
            // The record's calculated CRC is set to 0 rather than computed, so ReadUserBankResult
            // reports it correct only when the record's stored CRC is 0.
            var calculatedCrcs = new Dictionary<object, ushort>
            {
                { toc, crcCalculator.ComputeChecksum(tocCrcData) },
                { recordData, 0 }
            };
            Log.Debug("ReadUserBankOperation completed.");
            return new ReadUserBankResult(toc, records, calculatedCrcs);
        }

        /// <summary>
        /// Takes offset and count in 16-bit words and returns the concatenated bytes of every
        /// action, two bytes per word.
        /// </summary>
        private byte[] ReadUser(EpcTidData epcTidData, int wordOffset, int wordCount,
            Action<RfidActionInfo> callback, CancellationToken cancellationToken)
        {
            var actions = ActionHelper.CreateReadActions(Client, epcTidData, Bank.User, wordOffset, wordCount).ToList();

            RunActions(actions, callback, cancellationToken);

            var data = Enumerable.Empty<byte>();
            foreach (var oneReadRfidAction in actions)
            {
                data = data.Concat(oneReadRfidAction.Result.Data);
            }

            return data.ToArray();
        }

        private TocData GetToc(EpcTidData epcTidData, IDictionary<object, byte[]> dataCache, Action<RfidActionInfo> callback, CancellationToken cancellationToken)
        {
            Log.Debug("Read TOC header");
            // Always reads 5 words (10 bytes), but only HeaderSize words are cached; for example,
            // HeaderSize 4 keeps 8 bytes.
            var headerData = ReadUser(epcTidData, 0, 5, callback, cancellationToken);
            var header = TocHeaderSerializer.Deserialize(headerData);
            dataCache.Add(header, headerData.Take(header.HeaderSize * 2).ToArray());
            Log.Debug("Read TOC trailer");
            var trailerWordCount = 2;
            var shortTag = false;
            if (header.IsShortFormat)
            {
                trailerWordCount = 1;
                shortTag = true;
            }
            // The trailer fills the last words of ATA memory: 2 words normally, 1 in the short
            // format. With AtaMemorySize 64, the normal trailer is words 62–63.
            var trailerData = ReadUser(epcTidData, (int)header.AtaMemorySize - trailerWordCount, trailerWordCount, callback, cancellationToken);                            
            var trailer = TocTrailerSerializer.Deserialize(trailerData, shortTag);
            dataCache.Add(trailer, trailerData);
            return new TocData(header, trailer);
        }

        private IEnumerable<RecordDescriptor> GetDescriptors(EpcTidData epcTidData, int blockSize, TocData toc, IDictionary<object, byte[]> dataCache, Action<RfidActionInfo> callback, CancellationToken cancellationToken)
        {
            Log.Debug("Read record descriptors");
            // Descriptors start right after the header. blockOffset is that start word's position
            // inside a block, e.g. word 5 with blockSize 4 gives 1. blockSize must be nonzero or
            // the modulo throws.
            var wordOffset = toc.UseLongPointers ? 5 : 4;
            var blockOffset = wordOffset % blockSize;
            var descriptorSectionLength = TagMath.GetDescriptorSectionLength(toc.RecordDescriptorSize, toc.RecordCount, blockSize, blockOffset);
            // No descriptor section means no read and no records.
            if (descriptorSectionLength == 0)
                yield break;
            var data = ReadUser(epcTidData, wordOffset, descriptorSectionLength, callback, cancellationToken);
            int recordIdx = 0;
            while (recordIdx < toc.RecordCount)
            {
                // The address is in words relative to the start of the data read above, so it is
                // doubled to index bytes.
                var descriptorAddress = TagMath.GetDescriptorAddress(recordIdx, toc.RecordDescriptorSize, blockSize, blockOffset);
                var rawDescriptor = data.Skip(descriptorAddress * 2).Take(toc.RecordDescriptorSize * 2).ToArray();
                var descriptor = DescriptorSerializer.Deserialize(rawDescriptor, toc);
                // Cache entries are added only as the iterator is enumerated.
                dataCache.Add(descriptor, rawDescriptor);
                yield return descriptor;
                recordIdx++;
            }
        }

        private RecordData GetRecord(EpcTidData epcTidData, RecordDescriptor descriptor, TocData toc, IDictionary<object, byte[]> dataCache, Action<RfidActionInfo> callback, CancellationToken cancellationToken)
        {
            Log.Debug($"Read record at 0x{descriptor.RecordAddress:X4}");
            // A record's first word holds its size in words, including that word. The rest is then
            // read separately, e.g. size 8 reads 1 word and then 7 more.
            var firstWordData = ReadUser(epcTidData, descriptor.RecordAddress, 1, callback, cancellationToken);
            var recordSize = firstWordData.ParseUInt16(0);
            var data = firstWordData.Concat(ReadUser(epcTidData, descriptor.RecordAddress + 1, recordSize - 1, callback, cancellationToken)).ToArray();
            var record = RecordSerializer.Deserialize(data, descriptor, toc.IsTimestampIncluded);
            dataCache.Add(record, data);
            return record;
        }

        /// <summary>
        /// The TOC CRC uses bytes gathered by TagMath from the cache. Each record CRC hashes its
        /// cached bytes minus the final word, which holds the stored CRC.
        /// </summary>
        private static IDictionary<object, ushort> CalculateChecksums(TocData toc, IList<RecordData> records, int blockSize, IReadOnlyDictionary<object, byte[]> dataCache)
        {
            Crc16Ccitt crcCalculator = new Crc16Ccitt(0xFFFF);
            var calculatedCrcs = new Dictionary<object, ushort> ();
            // Calculate TOC CRC
            var tocCrcData = TagMath.GetTocCrcData(toc, records, blockSize, dataCache);
            calculatedCrcs.Add(toc, crcCalculator.ComputeChecksum(tocCrcData));
            // Calculate CRC for records
            foreach (var record in records)
            {
                var recordData = dataCache[record];
                // we need to eat the extra location since we already have CRC value
                var crcData = recordData.Take(recordData.Length - 2).ToArray();
                calculatedCrcs.Add(record, crcCalculator.ComputeChecksum(crcData));
            }
            return calculatedCrcs;
        }
    }
}
