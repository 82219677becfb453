/*
 * Checks which words of a tag's user bank are write-locked by trying to rewrite the tag's own
 * serialized contents one word at a time. It places each model object at a word position,
 * serializes it in the long or short format, and records whether it is expected to be locked. It
 * then builds one write action per two-byte word, runs the actions in order, and files each word's
 * observed lock state under its source object. Cancellation is checked before every action and
 * every retry.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Rfid;
using Syranex.Ata.Spec.Serialization;
using Syranex.Ata.Spec.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Syranex.Ata.Spec.Operations
{
    public class VerifyUserBankLock : OperationBase
    {
        /// <summary>
        /// The serializers are created once per instance and reused by every Invoke.
        /// </summary>
        private TocHeaderSerializer TocHeaderSerializer { get; }
        private DataRecordSerializer DataRecordSerializer { get; }
        private TocTrailerSerializer TocTrailerSerializer { get; }
        private RecordDescriptorSerializer RecordDescriptorSerializer { get; }

        public VerifyUserBankLock(IRfidClient client) : base(client)
        {
            TocHeaderSerializer = new TocHeaderSerializer();
            TocTrailerSerializer = new TocTrailerSerializer();
            DataRecordSerializer = new DataRecordSerializer();
            RecordDescriptorSerializer = new RecordDescriptorSerializer();
        }

        /// <summary>
        /// blockSize is used only to compute object word positions through TagMath. Cancellation
        /// surfaces as OperationCanceledException.
        /// </summary>
        public VerifyUserBankLockResult Invoke(EpcTidData epcTidData, TagData tagData, int blockSize, Action<RfidActionInfo> rfidCallback, CancellationToken cancellationToken)
        {
            var wrappers = BuildRfidActions(epcTidData, tagData, blockSize);
            return RunActions(wrappers, rfidCallback, cancellationToken);
        }

        private static VerifyUserBankLockResult RunActions(ICollection<RfidActionWrapper> wrappers, Action<RfidActionInfo> callback, CancellationToken cancellationToken)
        {
            var result = new VerifyUserBankLockResult();

            // This is a 1-based counter, reported to the callback together with the total action
            // count for progress.
            int actionIndex = 0;
            foreach (var wrapper in wrappers)
            {
                actionIndex++;

                cancellationToken.ThrowIfCancellationRequested();

                LockTestResult lockResult = RunAction(wrapper, callback, cancellationToken, actionIndex, wrappers.Count);

                result.AddResult(wrapper.Source, lockResult);
            }

            return result;
        }

        /// <summary>
        /// The same action is run again until it completes or faults with a fatal exception. Any
        /// other outcome, including a non-fatal fault, leads to another Run.
        /// </summary>
        private static LockTestResult RunAction(RfidActionWrapper wrapper, Action<RfidActionInfo> callback, CancellationToken cancellationToken, int currentActionNumber, int totalNumberOfActions)
        {
            var action = wrapper.Action;
            bool isLocked = false;
            while (!isLocked && action.State != RfidActionState.Completed)
            {
                cancellationToken.ThrowIfCancellationRequested();

                action.Run();

                if (callback != null)
                {
                    callback(new RfidActionInfo(action) { Message = action.Description, ActionNumber = currentActionNumber, TotalNumberOfActions = totalNumberOfActions});
                }

                // A fatal fault on write is how this check detects a locked word.
                isLocked = action.State == RfidActionState.Faulted && action.Result.Exception.IsFatal;
            }

            return new LockTestResult(wrapper.Location, wrapper.ShouldBeLocked, isLocked);
        }

        private ICollection<RfidActionWrapper> BuildRfidActions(EpcTidData epcTidData, TagData tagData, int blockSize)
        {
            var dataCache = PrepareModel(tagData, blockSize);
            return CreateActions(epcTidData, dataCache);
        }

        /// <summary>
        /// The cache is keyed by the model objects themselves: header, trailer, descriptors and
        /// records. Serialization must fill Data before CreateWriteActions reads it.
        /// </summary>
        private IDictionary<object, WrittenObject> PrepareModel(TagData data, int blockSize)
        {
            var dataCache = TagMath.GetObjectPositions(data, blockSize)
                .ToDictionary(x => x.Key, x => new WrittenObject {Source = x.Key, Position = x.Value});

            if (data.TableOfContents.IsShortFormat)
            {
                SerializeObjectsShortFormat(data, dataCache);
                SetExpectedResultsShortFormat(data, dataCache);
            }
            else
            {
                SerializeObjects(data, dataCache);
                SetExpectedResults(data, dataCache);
            }

            return dataCache;
        }

        /// <summary>
        /// In the long format, the header and every record descriptor are expected locked and the
        /// trailer writable. A record is expected locked unless it is rewritable. An object missing
        /// from the cache throws KeyNotFoundException.
        /// </summary>
        private void SetExpectedResults(TagData tagData, IDictionary<object, WrittenObject> dataCache)
        {
            var header = tagData.TableOfContents.Header;
            dataCache[header].ShouldBeLocked = true;

            var trailer = tagData.TableOfContents.Trailer;
            dataCache[trailer].ShouldBeLocked = false;

            foreach (var record in tagData.Records)
            {
                dataCache[record.Descriptor].ShouldBeLocked = true;

                dataCache[record].ShouldBeLocked = !record.IsRewritable;
            }
        }

        /// <summary>
        /// The short format has no descriptors. The header and all records are expected locked, and
        /// the trailer is included only when a CRC is written, in which case it is expected locked
        /// too.
        /// </summary>
        private void SetExpectedResultsShortFormat(TagData tagData, IDictionary<object, WrittenObject> dataCache)
        {
            var header = tagData.TableOfContents.Header;
            dataCache[header].ShouldBeLocked = true;

            if (tagData.TableOfContents.IsCrcWritten)
            {
                var trailer = tagData.TableOfContents.Trailer;
                dataCache[trailer].ShouldBeLocked = true;
            }

            foreach (var record in tagData.Records)
            {
                dataCache[record].ShouldBeLocked = true;
            }
        }

        /// <summary>
        /// Client comes from OperationBase, and all writes target the user bank. Actions follow the
        /// enumeration order of the cache's values, and ToList forces the lazy iterator below.
        /// </summary>
        private ICollection<RfidActionWrapper> CreateActions(EpcTidData epcTidData, IDictionary<object, WrittenObject> dataCache)
        {
            return dataCache.Values
                .SelectMany(entry =>
                {
                    return CreateWriteActions(Client, epcTidData, Bank.User, entry);
                }).ToList();
        }

        /// <summary>
        /// Position is a word offset, so a chunk starting at byte 4 of an object placed at word 10
        /// is written to word 12. Each wrapper copies its source's expectation.
        /// </summary>
        private static IEnumerable<RfidActionWrapper> CreateWriteActions(IRfidClient client, EpcTidData epcTidData, Bank bank, WrittenObject entry)
        {
            int wordOffset = entry.Position;
            var data = entry.Data;

            var wordSizedSplits = new Range(0, data.Length).Split(2, false);
            foreach (var splitResult in wordSizedSplits)
            {
                var location = (splitResult.Start / 2) + wordOffset;
                var dataChunk = data.Skip(splitResult.Start).Take(splitResult.Length);
                var action = new WriteAction(client, epcTidData, bank, location, dataChunk);
                yield return new RfidActionWrapper(action) {Source = entry.Source, ShouldBeLocked = entry.ShouldBeLocked, Location = location};
            }
        }

        /// <summary>
        /// Descriptors are serialized with the table of contents, and records with their full
        /// serialization.
        /// </summary>
        private void SerializeObjects(TagData tagData, Dictionary<object, WrittenObject> dataCache)
        {
            var header = tagData.TableOfContents.Header;
            dataCache[header].Data = TocHeaderSerializer.Serialize(header);

            var trailer = tagData.TableOfContents.Trailer;
            dataCache[trailer].Data = TocTrailerSerializer.Serialize(trailer, false);

            foreach (var descriptor in tagData.RecordDescriptors)
            {
                dataCache[descriptor].Data = RecordDescriptorSerializer.Serialize(descriptor, tagData.TableOfContents);
            }

            foreach (var record in tagData.Records)
            {
                dataCache[record].Data = DataRecordSerializer.Serialize(record);
            }
        }

        /// <summary>
        /// Only the payload of each record is written, and descriptors are not serialized in this
        /// format.
        /// </summary>
        private void SerializeObjectsShortFormat(TagData tagData, Dictionary<object, WrittenObject> dataCache)
        {
            var header = tagData.TableOfContents.Header;
            dataCache[header].Data = TocHeaderSerializer.Serialize(header);

            if (tagData.TableOfContents.IsCrcWritten)
            {
                var trailer = tagData.TableOfContents.Trailer;
                dataCache[trailer].Data = TocTrailerSerializer.Serialize(trailer, true);
            }

            foreach (var record in tagData.Records)
            {
                dataCache[record].Data = DataRecordSerializer.SerializePayloadOnly(record);
            }
        }

        /// <summary>
        /// Per-object working state: Position is the starting word, Data the serialized bytes, and
        /// ShouldBeLocked the expectation.
        /// </summary>
        private class WrittenObject
        {
            public object Source { get; set; }

            public int Position { get; set; }

            public byte[] Data { get; set; }

            public bool ShouldBeLocked { get; set; }
        }

        /// <summary>
        /// One wrapper per written word, carrying the word location and the expectation that
        /// RunAction turns into a LockTestResult.
        /// </summary>
        private class RfidActionWrapper
        {
            public RfidActionWrapper(IRfidAction action)
            {
                Action = action;
            }

            public object Source { get; set; }

            public int Location { get; set; }

            public bool ShouldBeLocked { get; set; }

            public IRfidAction Action { get; }
        }

        public class LockTestResult
        {
            internal LockTestResult(int location, bool shouldBeLocked, bool isLocked)
            {
                Location = location;
                ShouldBeLocked = shouldBeLocked;
                IsLocked = isLocked;
            }

            /// <summary>
            /// Success means the observed state equals the expected one. A word that is correctly
            /// unlocked also counts as a success.
            /// </summary>
            public bool IsSuccess => ShouldBeLocked == IsLocked;

            public bool ShouldBeLocked { get; }

            public bool IsLocked { get; }

            public int Location { get; }

            public override string ToString()
            {
                // Only the observed state is reported, not the expectation.
                return IsLocked ? $"Word {Location} is locked." : $"Word {Location} is not locked.";
            }
        }
    }
}
